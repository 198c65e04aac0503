/*
 * Hooks the round director's Update, acting only on the host or in single player. The chances of
 * all active events are summed. A one-second timer gates a single roll against that percent, and a
 * success spawns a grenade just above a random player. The grenade prefab reference is taken from
 * the first extraction point found and cached.
 */
using System;
using System.Collections.Generic;
using HarmonyLib;
using Photon.Pun;
using REPOChaosDirector.Core;
using UnityEngine;

namespace REPOChaosDirector.Patches
{
    /// Throws grenades at a random player, once per second, with a chance based on active events.
    [HarmonyPatch(typeof(RoundDirector))]
    internal static class GrenadePatch
    {
        private static readonly System.Random Rng = new System.Random();
        private static float _tickTimer;

        private static PrefabRef _grenadePrefabRef = null;

        [HarmonyPatch("Update")]
        [HarmonyPostfix]
        private static void Update_Postfix()
        {
            float totalChance = 0f;

            foreach (ChaosEvent evt in EventState.Active)
            {
                totalChance += evt.GrenadePercentChancePerSecond;
            }

            // With no chance, the method returns before the timer, which keeps whatever it had
            // already accumulated.
            if (totalChance <= 0f)
            {
                return;
            }

            if (!SemiFunc.IsMasterClientOrSingleplayer())
            {
                return;
            }

            _tickTimer += Time.deltaTime;

            if (_tickTimer < 1f)
            {
                return;
            }

            _tickTimer = 0f;

            // A summed chance of 25 fires when the roll in [0, 100) lands below 25. A total of 100
            // or more fires every second.
            if (Rng.NextDouble() * 100.0 >= totalChance)
            {
                return;
            }

            // Until an extraction point with a grenade reference exists, a successful roll spawns
            // nothing.
            if (_grenadePrefabRef == null)
            {
                ExtractionPoint extraction = UnityEngine.Object.FindObjectOfType<ExtractionPoint>();
                if (extraction == null || extraction.grenadeRef == null)
                {
                    return;
                }
                _grenadePrefabRef = extraction.grenadeRef;
            }

            List<PlayerAvatar> players = new List<PlayerAvatar>(SemiFunc.PlayerGetAll());
            if (players.Count == 0)
            {
                return;
            }

            PlayerAvatar target = players[Rng.Next(players.Count)];
            Vector3 spawnPos = target.transform.position + Vector3.up * 0.2f;

            if (SemiFunc.IsMultiplayer())
            {
                // Spawned as a room object through Photon so it is replicated to the other
                // clients.
                PhotonNetwork.InstantiateRoomObject(_grenadePrefabRef.ResourcePath, spawnPos, Quaternion.identity);
            }
            else
            {
                UnityEngine.Object.Instantiate(_grenadePrefabRef.Prefab, spawnPos, Quaternion.identity);
            }
        }
    }
}
