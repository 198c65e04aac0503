/*
 * Scales each PlayerController's move and sprint speeds, and their stored originals, by the
 * product of the active events' speed multipliers. The applied RollId is recorded per controller,
 * so the scaling runs once per roll rather than compounding every frame.
 */
using System.Collections.Generic;
using HarmonyLib;
using REPOChaosDirector.Core;

namespace REPOChaosDirector.Patches
{
    [HarmonyPatch(typeof(PlayerController))]
    internal static class HastePatch
    {
        private static readonly Dictionary<PlayerController, int> LastAppliedRollId =
            new Dictionary<PlayerController, int>();

        [HarmonyPatch("Update")]
        [HarmonyPostfix]
        private static void Update_Postfix(PlayerController __instance)
        {
            float totalSpeedMult = 1f;

            foreach (ChaosEvent evt in EventState.Active)
            {
                totalSpeedMult *= evt.PlayerSpeedMultiplier;
            }

            // At an exact product of 1 nothing runs and no RollId is recorded.
            if (totalSpeedMult == 1f)
            {
                return;
            }

            if (LastAppliedRollId.TryGetValue(__instance, out int appliedRollId) && appliedRollId == EventState.RollId)
            {
                return;
            }

            LastAppliedRollId[__instance] = EventState.RollId;

            Traverse t = Traverse.Create(__instance);

            float originalMove = t.Field("playerOriginalMoveSpeed").GetValue<float>();
            // Both the original and current values are multiplied. Events of 1.5 and 0.8 give 1.2
            // times the speed.
            t.Field("playerOriginalMoveSpeed").SetValue(originalMove * totalSpeedMult);
            __instance.MoveSpeed = __instance.MoveSpeed * totalSpeedMult;

            float originalSprint = t.Field("playerOriginalSprintSpeed").GetValue<float>();
            t.Field("playerOriginalSprintSpeed").SetValue(originalSprint * totalSpeedMult);
            __instance.SprintSpeed = __instance.SprintSpeed * totalSpeedMult;
        }
    }
}
