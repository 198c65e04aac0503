/*
 * Turns the active events in EventState into one-off effects at level start. ApplyHostOnlyEffects
 * runs only on the host or in single player and adds a randomly rolled currency bonus to the run.
 * TryApplyLocalPlayerEffects sums each additive field over the active events and applies upgrades,
 * a heal, shop items, a scooter and a grant for the steal victim, all to the local player. That
 * method remembers the roll id it last applied, so it can be called from level start and the
 * player-ready hook and still act once per roll.
 */
using System;
using System.Collections.Generic;
using HarmonyLib;
using Photon.Pun;
using UnityEngine;

namespace REPOChaosDirector.Core
{
    internal static class EventApplier
    {
        private static readonly System.Random Rng = new System.Random();
        /// <summary>
        /// EventState.RollId starts at 0 and only increments, so -1 does not match it and the first
        /// call for a roll goes through.
        /// </summary>
        private static int _lastAppliedRollId = -1;

        private const string SemiscooterResourcePath = "Items/Item Vehicle Semiscooter Small";

        public static void ApplyHostOnlyEffects()
        {
            // Other clients return here, so only the host or a single-player game changes the run
            // currency.
            if (!SemiFunc.IsMasterClientOrSingleplayer())
            {
                return;
            }

            float totalMin = 0f;
            float totalMax = 0f;

            foreach (ChaosEvent evt in EventState.Active)
            {
                totalMin += evt.CurrencyBonusMin;
                totalMax += evt.CurrencyBonusMax;
            }

            // Nothing to roll unless the summed maximum is positive. Ranges made only of zero or
            // negative bounds are skipped.
            if (totalMax <= 0f)
            {
                return;
            }

            // A degenerate or inverted range uses the summed minimum as is; otherwise the roll is
            // uniform in [min, max). Example: events of 5000–15000 and 0–10000 give a range of
            // 5000–25000.
            float rolled = totalMin >= totalMax
                ? totalMin
                : (float)(Rng.NextDouble() * (totalMax - totalMin) + totalMin);

            // The rolled bonus is divided by 1000 and rounded, so a roll of 12600 adds 13 to the
            // run currency and anything below 500 adds nothing.
            int amount = Mathf.RoundToInt(rolled / 1000f);

            if (amount != 0)
            {
                SemiFunc.StatSetRunCurrency(SemiFunc.StatGetRunCurrency() + amount);
            }
        }

        public static void TryApplyLocalPlayerEffects()
        {
            if (!EventState.HasAnyEffect)
            {
                return;
            }

            PlayerAvatar playerAvatar = SemiFunc.PlayerAvatarLocal();
            if (playerAvatar == null)
            {
                return;
            }

            // steamID is read by reflection. If it is not set yet, the method returns without
            // recording the roll, so a later call can still apply it.
            string localSteamId = Traverse.Create(playerAvatar).Field("steamID").GetValue<string>();
            if (string.IsNullOrEmpty(localSteamId))
            {
                return;
            }

            // Guards against applying one roll twice when both LevelStartPatch and
            // PlayerReadyPatch call in.
            if (_lastAppliedRollId == EventState.RollId)
            {
                return;
            }

            // Each field is summed over all active events. Two events granting one health level
            // each make one Grant call with 2.
            int energyTotal = 0, healthTotal = 0, strengthTotal = 0, randomTotal = 0;
            float healPercentTotal = 0f;
            int suppliesTotal = 0;
            bool spawnScooter = false;

            foreach (ChaosEvent evt in EventState.Active)
            {
                energyTotal += evt.EnergyUpgradeLevels;
                healthTotal += evt.HealthUpgradeLevels;
                strengthTotal += evt.StrengthUpgradeLevels;
                randomTotal += evt.RandomUpgradeLevels;
                healPercentTotal += evt.InstantHealPercent;
                suppliesTotal += evt.SuppliesItemCount;
                spawnScooter = spawnScooter || evt.SpawnSemiscooter;
            }

            if (energyTotal != 0)
            {
                PlayerUpgrades.Grant(localSteamId, UpgradeType.Energy, energyTotal);
            }

            if (healthTotal != 0)
            {
                PlayerUpgrades.Grant(localSteamId, UpgradeType.Health, healthTotal);
            }

            if (strengthTotal != 0)
            {
                PlayerUpgrades.Grant(localSteamId, UpgradeType.GrabStrength, strengthTotal);
            }

            if (randomTotal != 0)
            {
                // One type is drawn uniformly from all UpgradeType values and receives the whole
                // summed count, not one type per level.
                Array allTypes = Enum.GetValues(typeof(UpgradeType));
                UpgradeType random = (UpgradeType)allTypes.GetValue(Rng.Next(allTypes.Length));
                PlayerUpgrades.Grant(localSteamId, random, randomTotal);
            }

            if (healPercentTotal > 0f && playerAvatar.playerHealth != null)
            {
                int maxHp = Traverse.Create(playerAvatar.playerHealth).Field("maxHealth").GetValue<int>();
                // Heals the summed percent of max health: 25 percent of 100 heals 25. A result
                // that rounds to 0 is skipped.
                int healAmount = Mathf.RoundToInt(maxHp * (healPercentTotal / 100f));
                if (healAmount > 0)
                {
                    playerAvatar.playerHealth.Heal(healAmount, true);
                }
            }

            if (suppliesTotal > 0)
            {
                SpawnRandomShopItemsNear(playerAvatar, suppliesTotal);
            }

            if (spawnScooter)
            {
                SpawnScooterNear(playerAvatar);
            }

            // Only the client whose steamID equals the victim id chosen by the host runs this
            // branch. It sums StealUpgradeFromOneRandomPlayer and passes the total to Grant for
            // one random type.
            if (!string.IsNullOrEmpty(EventState.StealVictimSteamId) &&
                EventState.StealVictimSteamId == localSteamId)
            {
                int stealTotal = 0;
                foreach (ChaosEvent evt in EventState.Active)
                {
                    stealTotal += evt.StealUpgradeFromOneRandomPlayer;
                }

                if (stealTotal != 0)
                {
                    Array allTypes = Enum.GetValues(typeof(UpgradeType));
                    UpgradeType random = (UpgradeType)allTypes.GetValue(Rng.Next(allTypes.Length));
                    PlayerUpgrades.Grant(localSteamId, random, stealTotal);
                }
            }

            // Recorded only after every effect has run. The early returns above leave it
            // unchanged, so a later call retries.
            _lastAppliedRollId = EventState.RollId;
        }

        private static void SpawnScooterNear(PlayerAvatar playerAvatar)
        {
            // Two units ahead of the player, along the direction the avatar faces.
            Vector3 spawnPos = playerAvatar.transform.position + playerAvatar.transform.forward * 2f;

            if (SemiFunc.IsMultiplayer())
            {
                // In multiplayer the host's spawn is a room object, so it outlives the client that
                // spawned it; only the host may create one, so any other client spawns an object
                // it owns. Every client that runs this spawns its own.
                if (PhotonNetwork.IsMasterClient)
                {
                    PhotonNetwork.InstantiateRoomObject(
                        SemiscooterResourcePath,
                        spawnPos,
                        Quaternion.identity);
                }
                else
                {
                    PhotonNetwork.Instantiate(
                        SemiscooterResourcePath,
                        spawnPos,
                        Quaternion.identity);
                }
            }
            else
            {
                // Single player loads the prefab from Resources by the same path. If the prefab is
                // missing, nothing spawns and nothing is logged.
                GameObject prefab = Resources.Load<GameObject>(SemiscooterResourcePath);
                if (prefab != null)
                {
                    UnityEngine.Object.Instantiate(prefab, spawnPos, Quaternion.identity);
                }
            }
        }

        private static void SpawnRandomShopItemsNear(PlayerAvatar playerAvatar, int count)
        {
            // Candidates come from the shop's potential items. If the shop manager is absent or
            // the list is empty, a warning is logged and nothing spawns.
            List<Item> candidates = ShopManager.instance != null ? ShopManager.instance.potentialItems : null;
            if (candidates == null || candidates.Count == 0)
            {
                Plugin.Log.LogWarning("[ChaosDirector] Supples!: ShopManager.instance.potentialItems пуст или недоступен.");
                return;
            }

            for (int i = 0; i < count; i++)
            {
                // Items are drawn with replacement, so one item can spawn more than once. A null
                // entry or a null prefab skips that slot without a redraw, so fewer than count
                // items may appear.
                Item itemDef = candidates[Rng.Next(candidates.Count)];
                if (itemDef == null || itemDef.prefab == null)
                {
                    continue;
                }

                // Random offset in [-0.75, 0.75) on x and z and half a unit up, so the items
                // scatter around the player rather than stack.
                Vector3 offset = new Vector3(
                    (float)(Rng.NextDouble() - 0.5) * 1.5f,
                    0.5f,
                    (float)(Rng.NextDouble() - 0.5) * 1.5f);

                Vector3 spawnPos = playerAvatar.transform.position + offset;

                if (SemiFunc.IsMultiplayer())
                {
                    // Only the host may create room objects; any other client spawns objects it owns.
                    if (PhotonNetwork.IsMasterClient)
                    {
                        PhotonNetwork.InstantiateRoomObject(
                            itemDef.prefab.ResourcePath,
                            spawnPos,
                            Quaternion.identity);
                    }
                    else
                    {
                        PhotonNetwork.Instantiate(
                            itemDef.prefab.ResourcePath,
                            spawnPos,
                            Quaternion.identity);
                    }
                }
                else
                {
                    UnityEngine.Object.Instantiate(
                        itemDef.prefab.Prefab,
                        spawnPos,
                        Quaternion.identity);
                }
            }
        }
    }
}
