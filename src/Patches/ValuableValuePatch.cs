/*
 * Scales a valuable's current and original dollar value by EventState.ValuablePriceMultiplier, but
 * only on the DollarValueSetLogic call that first sets the value.
 */
using HarmonyLib;
using REPOChaosDirector.Core;

namespace REPOChaosDirector.Patches
{
    [HarmonyPatch(typeof(ValuableObject))]
    internal static class ValuableValuePatch
    {
        [HarmonyPatch("DollarValueSetLogic")]
        [HarmonyPrefix]
        private static void Prefix(ValuableObject __instance, out bool __state)
        {
            // Captures whether the value was already set before this call and hands it to the
            // postfix through __state.
            __state = Traverse.Create(__instance).Field("dollarValueSet").GetValue<bool>();
        }

        [HarmonyPatch("DollarValueSetLogic")]
        [HarmonyPostfix]
        private static void Postfix(ValuableObject __instance, bool __state)
        {
            if (!EventState.HasAnyEffect)
            {
                return;
            }

            // Already set before this call, so it is skipped to avoid compounding: 100 under a
            // multiplier of 1.21 becomes 121 only once.
            if (__state)
            {
                return;
            }

            float mult = EventState.ValuablePriceMultiplier;

            if (mult == 1f)
            {
                return;
            }

            Traverse t = Traverse.Create(__instance);

            float current = t.Field("dollarValueCurrent").GetValue<float>();
            float original = t.Field("dollarValueOriginal").GetValue<float>();
            t.Field("dollarValueCurrent").SetValue(current * mult);
            t.Field("dollarValueOriginal").SetValue(original * mult);
        }
    }
}
