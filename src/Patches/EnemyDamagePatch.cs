/*
 * On Awake, each HurtCollider has its playerDamage multiplied by the product of all active events'
 * EnemyDamageMultiplier values, rounded to an int.
 */
using HarmonyLib;
using REPOChaosDirector.Core;
using UnityEngine;

namespace REPOChaosDirector.Patches
{
    // Урон по игроку масштабируем в HurtCollider.Awake — одна точка для всех источников урона.
    [HarmonyPatch(typeof(HurtCollider))]
    internal static class EnemyDamagePatch
    {
        [HarmonyPatch("Awake")]
        [HarmonyPostfix]
        private static void Awake_Postfix(HurtCollider __instance)
        {
            if (!EventState.HasAnyEffect) return;
            float mult = 1f;
            // Multipliers compound: 1.5 and 2 give 3, turning damage 10 into 30. A product of
            // exactly 1 leaves the value untouched.
            foreach (ChaosEvent ev in EventState.Active) mult *= ev.EnemyDamageMultiplier;
            if (mult == 1f) return;
            __instance.playerDamage = Mathf.RoundToInt(__instance.playerDamage * mult);
        }
    }
}
