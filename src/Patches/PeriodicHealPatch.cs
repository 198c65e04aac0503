/*
 * Heals the local player a summed percent of max health every 20 seconds while any active event
 * sets a regen percent. A separate timer is kept for each PlayerController that runs Update. When
 * the percent drops to zero, the timer is removed, so it restarts from zero later.
 */
using System.Collections.Generic;
using HarmonyLib;
using REPOChaosDirector.Core;
using UnityEngine;

namespace REPOChaosDirector.Patches
{
    [HarmonyPatch(typeof(PlayerController))]
    internal static class PeriodicHealPatch
    {
        private const float TickInterval = 20f;
        private static readonly Dictionary<PlayerController, float> Timers = new Dictionary<PlayerController, float>();

        [HarmonyPatch("Update")]
        [HarmonyPostfix]
        private static void Update_Postfix(PlayerController __instance)
        {
            float totalRegenPercent = 0f;

            foreach (ChaosEvent evt in EventState.Active)
            {
                totalRegenPercent += evt.HealthRegenPercentPer20s;
            }

            if (totalRegenPercent <= 0f)
            {
                Timers.Remove(__instance);
                return;
            }

            if (!Timers.TryGetValue(__instance, out float timer))
            {
                timer = 0f;
            }

            timer += Time.deltaTime;

            if (timer < TickInterval)
            {
                Timers[__instance] = timer;
                return;
            }

            Timers[__instance] = 0f;

            // The heal always targets the local avatar, whichever controller's timer fired. Every
            // controller running Update keeps its own timer, so each one can trigger a heal.
            PlayerAvatar playerAvatar = SemiFunc.PlayerAvatarLocal();
            if (playerAvatar == null || playerAvatar.playerHealth == null)
            {
                return;
            }

            int maxHealth = Traverse.Create(playerAvatar.playerHealth).Field("maxHealth").GetValue<int>();
            // 10 percent of 100 max health heals 10 per tick.
            int healAmount = Mathf.RoundToInt(maxHealth * (totalRegenPercent / 100f));

            if (healAmount > 0)
            {
                playerAvatar.playerHealth.Heal(healAmount, true);
            }
        }
    }
}
