/*
 * While any active event sets GrantExtraLife, a prefix on PlayerAvatar.PlayerDeath cancels the
 * death once per player per event roll and heals that player instead.
 */
using System.Collections.Generic;
using HarmonyLib;
using REPOChaosDirector.Core;
using UnityEngine;

namespace REPOChaosDirector.Patches
{
    // GrantExtraLife: вместо смерти игрок лечится на половину максимального здоровья.
    [HarmonyPatch(typeof(PlayerAvatar))]
    internal static class ExtraLifePatch
    {
        /// <summary>
        /// Maps each player's steamID to the roll ID in which that player last used the extra life.
        /// </summary>
        private static readonly Dictionary<string, int> UsedRollIdPerPlayer = new Dictionary<string, int>();

        [HarmonyPatch("PlayerDeath")]
        [HarmonyPrefix]
        private static bool PlayerDeath_Prefix(PlayerAvatar __instance)
        {
            bool anyGrant = false;
            foreach (ChaosEvent ev in EventState.Active)
            {
                if (ev.GrantExtraLife) { anyGrant = true; break; }
            }
            if (!anyGrant) return true;

            string steamId = Traverse.Create(__instance).Field("steamID").GetValue<string>();
            // With no ID there is no key to track use, so the normal death runs.
            if (string.IsNullOrEmpty(steamId)) return true;

            // Одна дополнительная жизнь на игрока за один ролл событий (EventState.RollId).
            if (UsedRollIdPerPlayer.TryGetValue(steamId, out int rollId) && rollId == EventState.RollId)
                return true;
            // Stored before healing, so a second death in the same roll finds this entry, returns
            // true and proceeds normally.
            UsedRollIdPerPlayer[steamId] = EventState.RollId;

            if (__instance.playerHealth != null)
            {
                int max = Traverse.Create(__instance.playerHealth).Field("maxHealth").GetValue<int>();
                // Heals half of maxHealth read from the health component: 100 gives 50.
                __instance.playerHealth.Heal(Mathf.RoundToInt(max * 0.5f), true);
            }
            // Returning false skips the original PlayerDeath, even when playerHealth is null and
            // no heal happens.
            return false;
        }
    }
}
