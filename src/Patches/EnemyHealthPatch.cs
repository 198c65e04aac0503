/*
 * Scales each enemy's health by the product of all active events' EnemyHealthMultiplier values,
 * rounded to an int.
 */
using HarmonyLib;
using REPOChaosDirector.Core;
using UnityEngine;

namespace REPOChaosDirector.Patches
{
    // Prefix на EnemyHealth.Awake: health масштабируется до того, как Awake его использует.
    [HarmonyPatch(typeof(EnemyHealth))]
    internal static class EnemyHealthPatch
    {
        [HarmonyPatch("Awake")]
        [HarmonyPrefix]
        private static void Awake_Prefix(EnemyHealth __instance)
        {
            if (!EventState.HasAnyEffect) return;
            float mult = 1f;
            // For example, multipliers 1.5 and 0.8 give 1.2, so health 100 becomes 120.
            foreach (ChaosEvent ev in EventState.Active) mult *= ev.EnemyHealthMultiplier;
            if (mult == 1f) return;
            __instance.health = Mathf.RoundToInt(__instance.health * mult);
        }
    }
}
