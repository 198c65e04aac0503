/*
 * When a valuable's impact detector starts, multiplies its fragilityMultiplier by EventState's
 * aggregate, which combines the event factors with the per-tier scaling. Valuables that started
 * earlier keep their old value after a new roll.
 */
using HarmonyLib;
using REPOChaosDirector.Core;

namespace REPOChaosDirector.Patches
{
    [HarmonyPatch(typeof(PhysGrabObjectImpactDetector))]
    internal static class ValuableDurabilityPatch
    {
        [HarmonyPatch("Start")]
        [HarmonyPostfix]
        private static void Start_Postfix(PhysGrabObjectImpactDetector __instance)
        {
            if (!EventState.HasAnyEffect || !__instance.isValuable)
            {
                return;
            }

            float mult = EventState.ValuableFragilityMultiplierAggregate;

            if (mult == 1f)
            {
                return;
            }

            __instance.fragilityMultiplier *= mult;
        }
    }
}
