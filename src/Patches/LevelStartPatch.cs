/*
 * Runs before LevelGenerator.Start. After making sure the panel exists, it does nothing outside
 * levels. In a level, the host draws events with the configured counts and tier weights, picks a
 * victim if needed, stores everything in EventState, announces each event, applies host and local
 * effects, and publishes the roll. A client instead reads the published roll and applies only its
 * local effects.
 */
using System.Collections.Generic;
using System.Linq;
using HarmonyLib;
using REPOChaosDirector.Core;
using REPOChaosDirector.Networking;
using REPOChaosDirector.UI;

namespace REPOChaosDirector.Patches
{
    /// Rolls active events on the host at level start; other clients read them from the Room Hashtable.
    [HarmonyPatch(typeof(LevelGenerator))]
    internal static class LevelStartPatch
    {
        [HarmonyPatch("Start")]
        [HarmonyPrefix]
        private static void Start_Prefix()
        {
            // Created before the level check, so the panel exists in non-level scenes too.
            ChaosPanelUI.EnsureCreated();

            if (!SemiFunc.RunIsLevel())
            {
                return;
            }

            if (SemiFunc.IsMultiplayer() && !SemiFunc.IsMasterClient())
            {
                // If nothing has been published yet, the client keeps its previous EventState and
                // applies nothing here.
                if (ChaosNetworking.TryReadFromRoom(out List<ChaosEvent> events, out string stealVictimId))
                {
                    EventState.SetActive(events, stealVictimId);
                    foreach (ChaosEvent evt in events) EventBannerUI.Announce(evt);
                    EventApplier.TryApplyLocalPlayerEffects();
                }
                return;
            }

            List<ChaosEvent> rolled = EventRoller.RollMultiple(
                Plugin.MinActiveEvents.Value,
                Plugin.BaseMaxActiveEvents.Value,
                Plugin.AbsoluteMaxActiveEvents.Value,
                Plugin.ExtraEventChance.Value,
                Plugin.WeightVeryGood.Value,
                Plugin.WeightGood.Value,
                Plugin.WeightNeutral.Value,
                Plugin.WeightBad.Value,
                Plugin.WeightReallyBad.Value,
                Plugin.WeightTooMuchBad.Value);

            // The victim is chosen once on the host and published with the events, so every client
            // compares against the same id.
            string stealVictimSteamId = PickStealVictimIfNeeded(rolled);

            EventState.SetActive(rolled, stealVictimSteamId);
            foreach (ChaosEvent evt in rolled) EventBannerUI.Announce(evt);
            EventApplier.ApplyHostOnlyEffects();
            EventApplier.TryApplyLocalPlayerEffects();
            ChaosNetworking.PublishToRoom(rolled, stealVictimSteamId);
        }

        private static string PickStealVictimIfNeeded(List<ChaosEvent> chosen)
        {
            bool needsVictim = false;

            foreach (ChaosEvent evt in chosen)
            {
                if (evt.StealUpgradeFromOneRandomPlayer != 0)
                {
                    needsVictim = true;
                    break;
                }
            }

            if (!needsVictim)
            {
                return null;
            }

            // The victim is drawn uniformly from all players, the host included. A victim whose
            // steamID is unset yields a value no client matches.
            List<PlayerAvatar> players = new List<PlayerAvatar>(SemiFunc.PlayerGetAll());
            if (players.Count == 0)
            {
                return null;
            }

            System.Random rng = new System.Random();
            PlayerAvatar victim = players[rng.Next(players.Count)];

            return Traverse.Create(victim).Field("steamID").GetValue<string>();
        }
    }
}
