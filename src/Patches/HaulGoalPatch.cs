/*
 * Before the round starts, scales the haul goal it receives by the product of the active events'
 * HaulGoalMultiplier, rounded to the nearest integer. A goal of 1000 with multipliers 1.5 and 0.9
 * becomes 1350.
 */
using HarmonyLib;
using REPOChaosDirector.Core;
using UnityEngine;

namespace REPOChaosDirector.Patches
{
    [HarmonyPatch(typeof(RoundDirector))]
    internal static class HaulGoalPatch
    {
        [HarmonyPatch("StartRoundLogic")]
        [HarmonyPrefix]
        private static void StartRoundLogic_Prefix(ref int value)
        {
            if (!EventState.HasAnyEffect)
            {
                return;
            }

            float totalMult = 1f;

            foreach (ChaosEvent evt in EventState.Active)
            {
                totalMult *= evt.HaulGoalMultiplier;
            }

            if (totalMult == 1f)
            {
                return;
            }

            value = Mathf.RoundToInt(value * totalMult);
        }
    }
}
