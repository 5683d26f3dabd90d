/*
 * Widens the dropdown lists of Character config fields so long entries fit. A postfix on
 * EnumField<Character>.CreateUI adds the empty WideDropdown marker to the created dropdown. A
 * postfix on TMP_Dropdown.Show acts only on dropdowns with that marker: it measures the list's
 * texts and extends the list to the left.
 */
using System.Collections.Generic;
using HarmonyLib;
using PluginConfig.API.Fields;
using PluginConfiguratorComponents;
using TMPro;
using UnityEngine;

namespace UmamusumeSkulls
{
    /// <summary>
    /// Empty marker; its presence alone selects dropdowns for widening.
    /// </summary>
    internal class WideDropdown : MonoBehaviour
    {
    }

    [HarmonyPatch(typeof(EnumField<Character>), nameof(EnumField<Character>.CreateUI))]
    internal static class EnumFieldCreateUIPatch
    {
        static void Postfix(GameObject __result)
        {
            ConfigDropdownField field = __result.GetComponent<ConfigDropdownField>();
            field.dropdown.gameObject.AddComponent<WideDropdown>();
        }
    }

    [HarmonyPatch(typeof(TMP_Dropdown), nameof(TMP_Dropdown.Show))]
    internal static class DropdownShowPatch
    {
        private const float Padding = 24f;

        static void Postfix(TMP_Dropdown __instance)
        {
            if (__instance.GetComponent<WideDropdown>() == null) return;

            // The open list is found by its child name under the dropdown.
            Transform list = __instance.transform.Find("Dropdown List");
            if (list == null) return;

            var texts = list.GetComponentsInChildren<TMP_Text>(true);
            if (texts.Length == 0) return;

            float neededWidth = 0f;
            float currentWidth = float.MaxValue;
            foreach (TMP_Text t in texts)
            {
                neededWidth = Mathf.Max(neededWidth, t.GetPreferredValues(t.text).x);
                currentWidth = Mathf.Min(currentWidth, t.rectTransform.rect.width);
            }

            // The widest preferred text width plus padding, minus the narrowest text rect. For
            // example, 180 needed and 150 current give 54 extra.
            float extra = neededWidth + Padding - currentWidth;
            if (extra <= 0f || currentWidth == float.MaxValue) return;

            RectTransform rect = (RectTransform)list;
            // Only the left offset moves, so the list grows leftward and keeps its right edge.
            rect.offsetMin = new Vector2(rect.offsetMin.x - extra, rect.offsetMin.y);
        }
    }
}
