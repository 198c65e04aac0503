/*
 * Holds the events active for the current level and derives the aggregate multipliers that the
 * patches read. SetActive replaces the list, stores the steal victim and increments RollId, which
 * the appliers compare against so each roll is applied once. The valuable multipliers first
 * multiply every event's own factor. Then they apply a configured per-tier scaling, compounded
 * once per active event of the Bad, ReallyBad or TooMuchBad tier.
 */
using System;
using System.Collections.Generic;

namespace REPOChaosDirector.Core
{
    internal static class EventState
    {
        public static List<ChaosEvent> Active { get; private set; } = new List<ChaosEvent>();

        public static int RollId { get; private set; } = 0;

        public static string StealVictimSteamId { get; private set; }

        public static void SetActive(List<ChaosEvent> events, string stealVictimSteamId = null)
        {
            // Null becomes an empty list, so readers can always iterate Active.
            Active = events ?? new List<ChaosEvent>();
            StealVictimSteamId = stealVictimSteamId;
            // Incremented on every call, even when the list is unchanged, so the per-roll guards
            // let the new roll through.
            RollId++;
        }

        public static bool HasAnyEffect => Active.Count > 0;

        private static readonly EventTier[] ScaledTiers =
        {
            EventTier.Bad,
            EventTier.ReallyBad,
            EventTier.TooMuchBad
        };

        /// <summary>
        /// Each value is added to 1 as a factor, so 0.2 becomes ×1.2. Tiers outside ScaledTiers get
        /// zeros and leave the results unchanged.
        /// </summary>
        private static (float price, float durability, float fragility) ScalingFor(EventTier tier)
        {
            switch (tier)
            {
                case EventTier.Bad:
                    return (Plugin.BadPricePercent.Value, Plugin.BadDurabilityPercent.Value, Plugin.BadFragilityPercent.Value);
                case EventTier.ReallyBad:
                    return (Plugin.ReallyBadPricePercent.Value, Plugin.ReallyBadDurabilityPercent.Value, Plugin.ReallyBadFragilityPercent.Value);
                case EventTier.TooMuchBad:
                    return (Plugin.TooMuchBadPricePercent.Value, Plugin.TooMuchBadDurabilityPercent.Value, Plugin.TooMuchBadFragilityPercent.Value);
                default:
                    return (0f, 0f, 0f);
            }
        }

        private static int CountOfTier(EventTier tier)
        {
            int count = 0;
            foreach (ChaosEvent evt in Active)
            {
                if (evt.Tier == tier)
                {
                    count++;
                }
            }
            return count;
        }

        public static float ValuablePriceMultiplier
        {
            get
            {
                float result = 1f;

                foreach (ChaosEvent evt in Active)
                {
                    result *= evt.ValuableValueMultiplier;
                }

                foreach (EventTier tier in ScaledTiers)
                {
                    int count = CountOfTier(tier);
                    if (count > 0)
                    {
                        // Compounded per event of that tier: a price scaling of 0.1 with two Bad
                        // events multiplies by 1.1² = 1.21.
                        result *= (float)Math.Pow(1f + ScalingFor(tier).price, count);
                    }
                }

                return result;
            }
        }

        public static float ValuableFragilityMultiplierAggregate
        {
            get
            {
                float result = 1f;

                foreach (ChaosEvent evt in Active)
                {
                    result *= evt.ValuableFragilityMultiplier;
                }

                foreach (EventTier tier in ScaledTiers)
                {
                    int count = CountOfTier(tier);
                    if (count > 0)
                    {
                        result *= (float)Math.Pow(1f + ScalingFor(tier).fragility, count);
                    }
                }

                return result;
            }
        }

        public static float ValuableDurabilityDisplay
        {
            get
            {
                float eventFragility = 1f;
                foreach (ChaosEvent evt in Active)
                {
                    eventFragility *= evt.ValuableFragilityMultiplier;
                }

                // Durability is shown as the inverse of the events' own fragility product, with
                // the tier durability scaling applied on its own instead of the fragility scaling.
                // A product at or below zero falls back to 1 rather than being divided by.
                // Fragility 2 shows 0.5.
                float durability = eventFragility <= 0f ? 1f : 1f / eventFragility;

                foreach (EventTier tier in ScaledTiers)
                {
                    int count = CountOfTier(tier);
                    if (count > 0)
                    {
                        durability *= (float)Math.Pow(1f + ScalingFor(tier).durability, count);
                    }
                }

                return durability;
            }
        }

        /// <summary>
        /// Only the events' own factors count here; no tier scaling is applied.
        /// </summary>
        public static float ValuableCountMultiplier
        {
            get
            {
                float result = 1f;
                foreach (ChaosEvent evt in Active)
                {
                    result *= evt.ValuableCountMultiplier;
                }
                return result;
            }
        }
    }
}
