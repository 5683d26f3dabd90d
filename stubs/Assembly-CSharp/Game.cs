// Stand-in for the game's own types (Assembly-CSharp) that the plugin reads and patches, with only
// as much of the game's behaviour as the plugin relies on.
using System.Runtime.CompilerServices;
using UnityEngine;

public enum ItemType
{
    None,
    SkullBlue,
    SkullRed,
    Torch,
}

public class ItemIdentifier : MonoBehaviour
{
    public ItemType itemType;

    /// <summary>
    /// Plays the item's own pickup sound.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void PickUp()
    {
        AudioSource source = GetComponentInChildren<AudioSource>();
        if (source != null) source.Play();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public ItemIdentifier CreateCopy()
    {
        return Instantiate(gameObject).GetComponent<ItemIdentifier>();
    }
}

public class Grenade : MonoBehaviour
{
    public bool rocket;

    /// <summary>
    /// The game's own start-up is not modelled.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void Start()
    {
    }
}

public class ModifyMaterial : MonoBehaviour
{
    public Renderer rend;

    public void SetValues()
    {
        if (rend == null) rend = GetComponent<Renderer>();
    }
}

/// <summary>
/// The game's texture override, which it adds to renderers under a rocket.
/// </summary>
public class TextureOverWatch : MonoBehaviour
{
    public static readonly Material LevelMaterial = new Material { name = "LevelTexture" };

    private void Awake()
    {
        GetComponent<Renderer>().sharedMaterials = new[] { LevelMaterial };
    }
}
