/*
 * After any player avatar registers with the stats manager, retries the local player's effects.
 * The roll-id guard in EventApplier keeps one roll from being applied twice.
 */
using HarmonyLib;
using REPOChaosDirector.Core;

namespace REPOChaosDirector.Patches
{
    [HarmonyPatch(typeof(PlayerAvatar))]
    internal static class PlayerReadyPatch
    {
        [HarmonyPatch("AddToStatsManagerRPC")]
        [HarmonyPostfix]
        private static void AddToStatsManagerRPC_Postfix(PlayerAvatar __instance)
        {
            EventApplier.TryApplyLocalPlayerEffects();
        }
    }
}
