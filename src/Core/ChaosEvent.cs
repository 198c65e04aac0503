/*
 * Holds the data for one chaos event: an id, a display name with optional alternates, a tier, a
 * weight within that tier, and a set of effect fields. Additive fields default to zero and
 * multiplier fields to one. So an event that sets none of them changes nothing when other code
 * sums or multiplies them across the active events.
 */
using System.Collections.Generic;

namespace REPOChaosDirector.Core
{
    /// Defines one chaos event and all of its multiplier effects.
    public class ChaosEvent
    {
        /// <summary>
        /// Static, so every instance's PickDisplayName calls draw from one shared random sequence.
        /// </summary>
        private static readonly System.Random NameRng = new System.Random();

        public ChaosEvent(string id, string displayName, EventTier tier)
        {
            Id = id;
            DisplayName = displayName;
            Tier = tier;
        }

        public string Id;
        public string DisplayName;
        public EventTier Tier;
        /// <summary>
        /// Used by EventRoller when picking within a tier. Values at or below zero are treated
        /// there as 0.0001.
        /// </summary>
        public float WeightInTier = 1f;
        public List<string> AltNames = new List<string>();

        public string PickDisplayName()
        {
            if (AltNames == null || AltNames.Count == 0)
            {
                return DisplayName;
            }

            // Draws from AltNames.Count + 1 slots, where slot 0 is DisplayName. With two
            // alternates, each of the three names has a one-in-three chance.
            int idx = NameRng.Next(AltNames.Count + 1);
            return idx == 0 ? DisplayName : AltNames[idx - 1];
        }

        public int EnemyCountDeltaMin = 0;
        public int EnemyCountDeltaMax = 0;
        public bool ForceAllEnemyTypes = false;
        public string ForceSpecificEnemyExactName = null;
        /// <summary>
        /// Two events with the same non-empty group are never both chosen in one roll. Null or
        /// empty means no group.
        /// </summary>
        public string ExclusivityGroup = null;
        public int EnergyUpgradeLevels = 0;
        public int HealthUpgradeLevels = 0;
        public int StrengthUpgradeLevels = 0;
        public int RandomUpgradeLevels = 0;
        public float InstantHealPercent = 0f;
        public float HealthRegenPercentPer20s = 0f;
        public float CurrencyBonusMin = 0f;
        public float CurrencyBonusMax = 0f;
        public int StealUpgradeFromOneRandomPlayer = 0;
        public bool FillChargingStation = false;
        public bool GrantExtraLife = false;
        public bool TriggerFullBlackout = false;
        public float GrenadePercentChancePerSecond = 0f;
        public int SuppliesItemCount = 0;
        public bool SpawnSemiscooter = false;
        public bool TriggerFog = false;
        public float ValuableValueMultiplier = 1f;
        public float ValuableFragilityMultiplier = 1f;
        public float ValuableCountMultiplier = 1f;
        public float EnemyHealthMultiplier = 1f;
        public float EnemySpeedMultiplier = 1f;
        public float EnemyDamageMultiplier = 1f;
        public List<string> BanEnemyNamesContaining = new List<string>();
        public float EnergyRegenMultiplier = 1f;
        public float PlayerSpeedMultiplier = 1f;
        public float PlayerDamageDealtMultiplier = 1f;
        public float HaulGoalMultiplier = 1f;
    }
}
