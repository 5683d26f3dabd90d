// Stand-in for TextMeshPro's text and dropdown. Labels are measured with a fixed advance per
// character; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace TMPro
{
    public class TMP_Text : MonoBehaviour
    {
        public string text = "";
        public float fontSize = 24f;

        public RectTransform rectTransform => (RectTransform)transform;

        /// <summary>
        /// The stand-in's metric: every character advances half the font size.
        /// </summary>
        public Vector2 GetPreferredValues(string text) => new Vector2(text.Length * fontSize * 0.5f, fontSize);
    }

    public class TMP_Dropdown : MonoBehaviour
    {
        private int picked;
        public List<string> options = new List<string>();
        public bool interactable = true;
        public event Action<int> onValueChanged;

        /// <summary>
        /// Setting it is the user's pick.
        /// </summary>
        public int value
        {
            get => picked;
            set
            {
                picked = value;
                onValueChanged?.Invoke(value);
            }
        }

        /// <summary>
        /// Opens the list: a child "Dropdown List" as wide as the dropdown, with a label as wide for
        /// each option.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Show()
        {
            RectTransform list = WideAsThis("Dropdown List", transform);
            foreach (string option in options)
                WideAsThis("Item", list).gameObject.AddComponent<TMP_Text>().text = option;
        }

        private RectTransform WideAsThis(string name, Transform parent)
        {
            var rect = (RectTransform)new GameObject(name, typeof(RectTransform)).transform;
            rect.SetParent(parent, false);
            rect.offsetMin = ((RectTransform)transform).offsetMin;
            rect.offsetMax = ((RectTransform)transform).offsetMax;
            return rect;
        }
    }
}
