/*
 * After EnemyDirector.AmountSetup fills enemyList, the postfix merges the three difficulty pools
 * into one reference list and folds every active event into four settings. It then edits enemyList
 * in a fixed order: add all known types, add exact-name picks, drop banned names, apply the random
 * count delta. Each addition and removal is counted, and totalAmount is shifted by the difference.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using HarmonyLib;
using REPOChaosDirector.Core;
using UnityEngine;

namespace REPOChaosDirector.Patches
{
    // ForceAllEnemyTypes / EnemyCountDelta / ForceSpecificEnemyExactName / BanEnemyNamesContaining.
    // Правим enemyList после EnemyDirector.AmountSetup и поправляем totalAmount на разницу.
    [HarmonyPatch(typeof(EnemyDirector))]
    internal static class EnemyCountPatch
    {
        /// <summary>
        /// Shared across calls and not seeded, so rolled deltas and random picks differ between
        /// runs.
        /// </summary>
        private static readonly System.Random Rng = new System.Random();

        [HarmonyPatch("AmountSetup")]
        [HarmonyPostfix]
        private static void AmountSetup_Postfix(EnemyDirector __instance)
        {
            if (!EventState.HasAnyEffect) return;

            Traverse trav = Traverse.Create(__instance);
            List<EnemySetup> list = trav.Field("enemyList").GetValue<List<EnemySetup>>();
            if (list == null) return;

            List<EnemySetup> pool1 = trav.Field("enemiesDifficulty1").GetValue<List<EnemySetup>>();
            List<EnemySetup> pool2 = trav.Field("enemiesDifficulty2").GetValue<List<EnemySetup>>();
            List<EnemySetup> pool3 = trav.Field("enemiesDifficulty3").GetValue<List<EnemySetup>>();

            // Pools are read in order 1, 2, 3 with null entries skipped, so name lookups and the
            // ban fallback return the first match from the lowest pool that has one.
            List<EnemySetup> allKnownSetups = new List<EnemySetup>();
            void AddPool(List<EnemySetup> pool)
            {
                if (pool == null) return;
                foreach (EnemySetup s in pool)
                    if (s != null) allKnownSetups.Add(s);
            }
            AddPool(pool1);
            AddPool(pool2);
            AddPool(pool3);

            bool forceAll = false;
            int netDelta = 0;
            var forceSpecific = new List<string>();
            var banNames = new List<string>();

            foreach (ChaosEvent ev in EventState.Active)
            {
                if (ev.ForceAllEnemyTypes) forceAll = true;
                // An event with both bounds at 0 adds nothing. Otherwise the bounds may come in
                // either order and the roll is inclusive: min 2 and max -1 give Next(-1, 3), one
                // of -1..2. Rolls from several events are summed.
                if (ev.EnemyCountDeltaMin != 0 || ev.EnemyCountDeltaMax != 0)
                {
                    int lo = Math.Min(ev.EnemyCountDeltaMin, ev.EnemyCountDeltaMax);
                    int hi = Math.Max(ev.EnemyCountDeltaMin, ev.EnemyCountDeltaMax);
                    netDelta += Rng.Next(lo, hi + 1);
                }
                if (!string.IsNullOrEmpty(ev.ForceSpecificEnemyExactName)) forceSpecific.Add(ev.ForceSpecificEnemyExactName);
                if (ev.BanEnemyNamesContaining != null && ev.BanEnemyNamesContaining.Count > 0) banNames.AddRange(ev.BanEnemyNamesContaining);
            }

            int added = 0;
            int removed = 0;

            if (forceAll)
            {
                // Known setups are appended even if the level already has them, so duplicates are
                // expected.
                foreach (EnemySetup s in allKnownSetups)
                {
                    list.Add(s);
                    added++;
                }
            }

            foreach (string exactName in forceSpecific)
            {
                // Case-insensitive whole-name match that takes the first hit. Each listed name
                // adds one copy, so two events naming the same enemy add two.
                EnemySetup setup = allKnownSetups.FirstOrDefault(s => string.Equals(s.name, exactName, StringComparison.OrdinalIgnoreCase));
                if (setup == null)
                {
                    Plugin.Log.LogWarning($"[ChaosDirector] ForceSpecificEnemyExactName=\"{exactName}\" не нашёл точного совпадения EnemySetup.");
                    continue;
                }
                list.Add(setup);
                added++;
            }

            // BanEnemyNamesContaining удаляет из list всех врагов по подстроке.
            // Если забанены ВСЕ, возвращаем один незабаненный setup из полного пула, если он есть.
            if (banNames.Count > 0)
            {
                // Null entries are never treated as banned, so RemoveAll keeps them.
                bool IsBanned(EnemySetup s)
                {
                    if (s == null) return false;
                    foreach (string b in banNames)
                        if (s.name.IndexOf(b, StringComparison.OrdinalIgnoreCase) >= 0) return true;
                    return false;
                }

                int before = list.Count;
                // Bans run after both forced additions, so a forced enemy whose name contains a
                // banned substring is removed again.
                list.RemoveAll(IsBanned);
                removed += before - list.Count;

                if (list.Count == 0 && allKnownSetups.Count > 0)
                {
                    EnemySetup safe = allKnownSetups.FirstOrDefault(s => !IsBanned(s));
                    if (safe != null)
                    {
                        list.Add(safe);
                        added++;
                    }
                }
            }

            if (netDelta < 0)
            {
                // Leaves at least one entry: with 3 enemies and a delta of -5, toRemove is min(5,
                // 2) = 2.
                int toRemove = Math.Min(-netDelta, Math.Max(0, list.Count - 1));
                for (int i = 0; i < toRemove; i++)
                {
                    int idx = Rng.Next(list.Count);
                    list.RemoveAt(idx);
                    removed++;
                }
            }
            else if (netDelta > 0)
            {
                // из того же списка, что и штатные враги уровня
                for (int i = 0; i < netDelta && list.Count > 0; i++)
                {
                    // The pick may be a copy added earlier in this loop; an empty list gets
                    // nothing.
                    EnemySetup pick = list[Rng.Next(list.Count)];
                    list.Add(pick);
                    added++;
                }
            }

            if (added != 0 || removed != 0)
            {
                // For example, totalAmount 5 with 2 added and 1 removed becomes 6; the result is
                // floored at 0.
                int newTotal = trav.Field("totalAmount").GetValue<int>() + added - removed;
                trav.Field("totalAmount").SetValue(Math.Max(0, newTotal));
            }
        }
    }
}
