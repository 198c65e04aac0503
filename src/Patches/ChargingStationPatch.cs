/*
 * When any active event sets FillChargingStation, a postfix on ChargingStation.Start overwrites
 * the station's charge fields, replacing whatever Start computed.
 */
using HarmonyLib;
using REPOChaosDirector.Core;

namespace REPOChaosDirector.Patches
{
    // FillChargingStation — станция полностью заряжена с начала уровня.
    // Поля заряда выставляем напрямую через Traverse.
    [HarmonyPatch(typeof(ChargingStation))]
    internal static class ChargingStationPatch
    {
        [HarmonyPatch("Start")]
        [HarmonyPostfix]
        private static void Start_Postfix(ChargingStation __instance)
        {
            bool anyFill = false;
            foreach (ChaosEvent ev in EventState.Active)
            {
                if (ev.FillChargingStation) { anyFill = true; break; }
            }
            if (!anyFill) return;

            Traverse trav = Traverse.Create(__instance);
            trav.Field("chargeTotal").SetValue(100);
            trav.Field("chargeFloat").SetValue(1f);
            trav.Field("chargeScale").SetValue(1f);
            // The current segment count is set equal to the public chargeSegments total, so
            // current and total match.
            int target = __instance.chargeSegments;
            trav.Field("chargeSegmentCurrent").SetValue(target);
        }
    }
}
