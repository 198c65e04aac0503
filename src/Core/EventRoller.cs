/*
 * Chooses the set of active events for a level. RollMultiple draws a target count, then calls
 * RollOne over and over. RollOne picks a tier by the tier weights, then an event from EventTable
 * within that tier by WeightInTier. Duplicate ids and events whose exclusivity group is already
 * taken are rejected. Attempts are capped, so the list returned can be shorter than the rolled
 * count when tiers are sparse or every weight is zero.
 */
using System;
using System.Collections.Generic;

namespace REPOChaosDirector.Core
{
    internal static class EventRoller
    {
        private static readonly System.Random Rng = new System.Random();

        public static List<ChaosEvent> RollMultiple(
            int minCount,
            int baseMaxCount,
            int absoluteMaxCount,
            float extraEventChance,
            float weightVeryGood,
            float weightGood,
            float weightNeutral,
            float weightBad,
            float weightReallyBad,
            float weightTooMuchBad)
        {
            // Min and Max keep the range valid if the bounds come in swapped, and Next excludes
            // its upper bound, hence the + 1. Example: 2 and 4 yield 2, 3 or 4.
            int rolledCount = Rng.Next(Math.Min(minCount, baseMaxCount), Math.Max(minCount, baseMaxCount) + 1);

            // One extra event may be added only while the count is still below the absolute
            // maximum. The absolute maximum does not otherwise cap the rolled count.
            if (rolledCount < absoluteMaxCount && Rng.NextDouble() < extraEventChance)
            {
                rolledCount++;
            }

            List<ChaosEvent> chosen = new List<ChaosEvent>();
            HashSet<string> usedIds = new HashSet<string>();
            HashSet<string> usedExclusivityGroups = new HashSet<string>();

            // Forty attempts per wanted event keeps a table with too few distinct events from
            // looping forever. A count of 3 allows at most 120 attempts.
            int safetyCounter = rolledCount * 40;
            int attempts = 0;

            while (chosen.Count < rolledCount && attempts < safetyCounter)
            {
                attempts++;

                ChaosEvent evt = RollOne(
                    weightVeryGood,
                    weightGood,
                    weightNeutral,
                    weightBad,
                    weightReallyBad,
                    weightTooMuchBad);

                if (evt == null)
                {
                    continue;
                }

                if (usedIds.Contains(evt.Id))
                {
                    continue;
                }

                if (!string.IsNullOrEmpty(evt.ExclusivityGroup) &&
                    usedExclusivityGroups.Contains(evt.ExclusivityGroup))
                {
                    continue;
                }

                usedIds.Add(evt.Id);

                if (!string.IsNullOrEmpty(evt.ExclusivityGroup))
                {
                    usedExclusivityGroups.Add(evt.ExclusivityGroup);
                }

                chosen.Add(evt);
            }

            return chosen;
        }

        private static ChaosEvent RollOne(
            float weightVeryGood,
            float weightGood,
            float weightNeutral,
            float weightBad,
            float weightReallyBad,
            float weightTooMuchBad)
        {
            (EventTier tier, float weight)[] tierWeights = new (EventTier, float)[]
            {
                (EventTier.VeryGood, weightVeryGood),
                (EventTier.Good, weightGood),
                (EventTier.Neutral, weightNeutral),
                (EventTier.Bad, weightBad),
                (EventTier.ReallyBad, weightReallyBad),
                (EventTier.TooMuchBad, weightTooMuchBad)
            };

            float totalWeight = 0f;
            foreach ((EventTier _, float w) in tierWeights)
            {
                // Negative tier weights count as zero.
                totalWeight += Math.Max(0f, w);
            }

            // With every tier weight at zero or below, no event can be picked and the caller just
            // spends an attempt.
            if (totalWeight <= 0f)
            {
                return null;
            }

            // Cumulative pick. With weights VeryGood 1, Good 1, Neutral 2 and a pick of 1.5, the
            // accumulator first reaches 2 at Good, so Good is chosen.
            float pick = (float)(Rng.NextDouble() * totalWeight);
            float accumulator = 0f;
            // Kept if float rounding leaves the pick above the final accumulator.
            EventTier chosenTier = EventTier.Neutral;

            foreach ((EventTier tier, float w) in tierWeights)
            {
                accumulator += Math.Max(0f, w);
                if (pick <= accumulator)
                {
                    chosenTier = tier;
                    break;
                }
            }

            List<ChaosEvent> tierList = EventTable.ForTier(chosenTier);
            if (tierList == null || tierList.Count == 0)
            {
                return null;
            }

            if (tierList.Count == 1)
            {
                return tierList[0];
            }

            float totalInTier = 0f;
            foreach (ChaosEvent evt in tierList)
            {
                // Each event weighs at least 0.0001, so a zero or negative WeightInTier still
                // leaves a small chance.
                totalInTier += Math.Max(0.0001f, evt.WeightInTier);
            }

            float pickInTier = (float)(Rng.NextDouble() * totalInTier);
            float accumulatorInTier = 0f;

            foreach (ChaosEvent evt in tierList)
            {
                accumulatorInTier += Math.Max(0.0001f, evt.WeightInTier);
                if (pickInTier <= accumulatorInTier)
                {
                    return evt;
                }
            }

            // Reached only if float rounding pushes the pick past the last accumulated weight.
            return tierList[tierList.Count - 1];
        }
    }
}
