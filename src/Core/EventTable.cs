using System.Collections.Generic;

namespace REPOChaosDirector.Core
{
    // Все события, по тирам. Удачи фармить...
    internal static class EventTable
    {
        // ── СУПЕР ХОРОШО ──
        public static readonly List<ChaosEvent> VeryGood = new List<ChaosEvent>
        {
            new ChaosEvent("here_live_bussisman", "Here live bussisman?", EventTier.VeryGood)
            {
                // Value only is raised, by 25%; enemy count and difficulty stay as they are, so
                // this is the mildest VeryGood entry.
                ValuableValueMultiplier = 1.25f, // только ценность +25%, врагов и сложность не трогаем
            },
            // мое любимое событие
            new ChaosEvent("the_weakest_of_today", "The weakest of today", EventTier.VeryGood)
            {
                AltNames = new List<string> { "Feeble Foes", "Weaklings" },
                EnemyHealthMultiplier = 0.75f, // вражеское HP -25%
            },
            new ChaosEvent("less_resistance", "Less resistance", EventTier.VeryGood)
            {
                AltNames = new List<string> { "Thin Herd", "Empty Streets" },
                EnemyCountDeltaMin = -4, EnemyCountDeltaMax = -1, // убирает от 1 до 4 врагов за один запуск
            },
            new ChaosEvent("lit_energy", "Lit Energy", EventTier.VeryGood)
            {
                AltNames = new List<string> { "Something happen with Stamina",
                    "Runner's High"
                },
                EnergyRegenMultiplier = 3f, // реген энергии в тройне на все время забега
            },
            new ChaosEvent("healthy_help", "Healthy help", EventTier.VeryGood)
            {
                AltNames = new List<string> { "I feel healthy",
                    "Something happen inside me"
                },
                 HealthRegenPercentPer20s = 0.5f, // +0.5% HP каждые 20с
            },
            new ChaosEvent("extra_power", "Extra power", EventTier.VeryGood)
            {
                AltNames = new List<string> { "Full Charge",
                    "Overcharge"
                },
                FillChargingStation = true, // заряжает и наполняет станцию
            },
            new ChaosEvent("give_me_one_chance", "Give me one chance", EventTier.VeryGood)
            {
                AltNames = new List<string> { "Second Wind",
                    "One More Try"
                },
                GrantExtraLife = true, // каждому даёт одну дополнительную жизнь
            },
            new ChaosEvent("supples", "Supples!", EventTier.VeryGood)
            {
                AltNames = new List<string> { "Supply Drop",
                    "Care Package"
                },
                SuppliesItemCount = 3, // 3 предмета поддержки
            },
            new ChaosEvent("extraction_boost", "Extraction Boost", EventTier.VeryGood)
            {
                AltNames = new List<string> { "Half Price",
                    "Discount Day"
                },
                HaulGoalMultiplier = 0.5f, // порог хаула для экстракции режется до 50%
            },
            new ChaosEvent("fresh_start", "Fresh start", EventTier.VeryGood)
            {
                AltNames = new List<string> { "Full Heal",
                    "New Beginning"
                },
                InstantHealPercent = 100f, // полное хилл
            },
            new ChaosEvent("semiscouters", "Semiscouters!", EventTier.VeryGood)
            {
                AltNames = new List<string> { "Wheels Up",
                    "Scooter Gang"
                },
                SpawnSemiscooter = true, // спавнит семискутер
            },
            new ChaosEvent("haste", "Haste", EventTier.VeryGood)
            {
                AltNames = new List<string> { "Speed Boost",
                    "Fast & Furious"
                },
                PlayerSpeedMultiplier = 1.2f, // скорость игрока x1.2
            },
            new ChaosEvent("goodman_gives_u_buffs", "Goodman gives u buffs", EventTier.VeryGood)
            {
                AltNames = new List<string> { "The fattest of today",
                    "Buff pack"
                },
                StrengthUpgradeLevels = 1, HealthUpgradeLevels = 2, // +1 к силе, +2 к макс.хп
            },
            new ChaosEvent("overpower", "OverPower", EventTier.VeryGood)
            {
                AltNames = new List<string> { "Critical Strike",
                    "Power Surge"
                },
                PlayerDamageDealtMultiplier = 1.5f, // урон игрока по врагам x1.5 на забег
            },
            new ChaosEvent("mr_beast_gives_money", "Mr.Beast gives u money", EventTier.VeryGood)
            {
                AltNames = new List<string> { "Generous Donor",
                    "Cash Drop"
                },
                CurrencyBonusMin = 9000f, CurrencyBonusMax = 14000f, // всем +N$
            },
        };

        // ── ХОРОШО ──
        public static readonly List<ChaosEvent> Good = new List<ChaosEvent>
        {
            new ChaosEvent("reaaaally_durablity", "Reaaaally durablity", EventTier.Good)
            {
                // Fragility below 1 makes valuables harder to break; 0.8 cuts fragility by a
                // fifth.
                ValuableFragilityMultiplier = 0.8f, // фрагильность ценностей -20% (трудно разбить)
            },
            new ChaosEvent("just_be_happy", "Just be happy", EventTier.Good)
            {
                AltNames = new List<string> { "Stat Boost",
                    "Feel Good"
                },
                EnergyUpgradeLevels = 2, HealthUpgradeLevels = 1, // +2 энергия, +1 HP
            },
            new ChaosEvent("taxman_support", "Taxman Support", EventTier.Good)
            {
                AltNames = new List<string> { "Quota Cut",
                    "Tax Break"
                },
                HaulGoalMultiplier = 0.85f, // порог сдачи -15%
            },
            new ChaosEvent("extra_help", "Extra help", EventTier.Good)
            {
                AltNames = new List<string> { "Free Upgrade",
                    "Bonus Perk"
                },
                RandomUpgradeLevels = 1, // случайная прокачка
            },
            new ChaosEvent("medic_arrived", "Medic arrived", EventTier.Good)
            {
                AltNames = new List<string> { "Heal Wave",
                    "Doctor's In"
                },
                InstantHealPercent = 50f, // подхиливание
            },
            new ChaosEvent("no_blind_dudes", "No blind dudes", EventTier.Good)
            {
                AltNames = new List<string> { "No Huntsman",
                    "Blind Free"
                },
                BanEnemyNamesContaining = new List<string> { "Hunter" }, // без Охотников
            },
            new ChaosEvent("no_dogs", "No dogs", EventTier.Good)
            {
                AltNames = new List<string> { "No Elsa",
                    "Dog Free"
                },
                BanEnemyNamesContaining = new List<string> { "Elsa" }, // без Псинок
            },
            new ChaosEvent("no_childrens", "No childrens", EventTier.Good)
            {
                AltNames = new List<string> { "No Kids",
                    "Child Free"
                },
                BanEnemyNamesContaining = new List<string> { "Gnome", "Shadow" }, // без Гномов и Теней
            },
        };

        // ── НЕЙТРАЛЬНО — без эффекта ──
        public static readonly List<ChaosEvent> Neutral = new List<ChaosEvent>
        {
            new ChaosEvent("nothing", "Nothing", EventTier.Neutral)
            {
                // Neutral entries set no effect fields, so rolling one changes nothing; the
                // AltNames are only other display names.
                AltNames = new List<string> { "Blank",
                    "Empty"
                },
            },
            new ChaosEvent("loves", "Loves", EventTier.Neutral)
            {
                AltNames = new List<string> { "Love Potion",
                    "Sweet Nothings"
                },
            },
        };

        // ── ПЛОХО ──
        public static readonly List<ChaosEvent> Bad = new List<ChaosEvent>
        {
            new ChaosEvent("its_not_that_durablity", "It's not that durablity, that i want!", EventTier.Bad)
            {
                // A multiplier of 2 doubles enemy health for the run; "the_weakest_of_today" uses
                // the same field with 0.75.
                EnemyHealthMultiplier = 2f, // враги x2 хп
            },
            new ChaosEvent("carefully", "Carefully", EventTier.Bad)
            {
                AltNames = new List<string> { "They already ready",
                    "Stronger Foes"
                },
                EnemyDamageMultiplier = 1.25f, // урон врагов x1.25
            },
            new ChaosEvent("hunger", "Hunger", EventTier.Bad)
            {
                AltNames = new List<string> { "Tired Legs",
                    "Stamina Drain"
                },
                EnergyRegenMultiplier = 0.5f, // реген энергии x0.5 на все время забега
            },
            new ChaosEvent("i_didnt_see_my_friend", "I didn't see my friend!", EventTier.Bad)
            {
                AltNames = new List<string> { "Foggy",
                    "Lost in Fog"
                },
                TriggerFog = true, // запускает туман
            },
            new ChaosEvent("blind_dumbasses", "Blind dumbasses", EventTier.Bad)
            {
                AltNames = new List<string> { "Huntsman Spawn",
                    "Here Comes Huntsman"
                },
                ForceSpecificEnemyExactName = "Enemy - Hunter", ExclusivityGroup = "guaranteed_mob", // +1 Охотник
            },
            new ChaosEvent("its_no_bike_land", "It's no bike land", EventTier.Bad)
            {
                AltNames = new List<string> { "Bella Alert",
                    "Bella Incoming"
                },
                ForceSpecificEnemyExactName = "Enemy - Tricycle", ExclusivityGroup = "guaranteed_mob", // +1 Белла
            },
            new ChaosEvent("i_hate_ur_birthday", "I hate ur birthday", EventTier.Bad)
            {
                AltNames = new List<string> { "Birthday Boy",
                    "Party Crasher"
                },
                ForceSpecificEnemyExactName = "Enemy - Birthday Boy", ExclusivityGroup = "guaranteed_mob", // +1 Чувак.
            },
            new ChaosEvent("i_hope_u_like_dogs", "I hope, u like dogs", EventTier.Bad)
            {
                AltNames = new List<string> { "Dog Attack",
                    "Elsa Coming"
                },
                ForceSpecificEnemyExactName = "Enemy - Elsa", ExclusivityGroup = "guaranteed_mob", // +1 Псинка
            },
            new ChaosEvent("i_wouldnt_advise_looking", "I wouldn't advise looking at it...", EventTier.Bad)
            {
                AltNames = new List<string> { "Don't Look",
                    "Shadow Danger"
                },
                ForceSpecificEnemyExactName = "Enemy - Shadow", ExclusivityGroup = "guaranteed_mob", // +1 Тень
            },
            new ChaosEvent("tick_tick_tick", "Tick tick tick", EventTier.Bad)
            {
                AltNames = new List<string> { "Tick Boom",
                    "Time Bomb"
                },
                ForceSpecificEnemyExactName = "Enemy - Tick", ExclusivityGroup = "guaranteed_mob", // +1 Меченый
            },
            new ChaosEvent("ahaah_animals", "Ahaah, animals", EventTier.Bad)
            {
                AltNames = new List<string> { "Animal Swarm",
                    "Wild Pack"
                },
                ForceSpecificEnemyExactName = "Enemy - Animal", ExclusivityGroup = "guaranteed_mob", // +1 Зверушка
            },
            new ChaosEvent("bom_bom_and_boom", "Bom bom and boom", EventTier.Bad)
            {
                AltNames = new List<string> { "Banger Alert",
                    "Explosive"
                },
                ForceSpecificEnemyExactName = "Enemy Group - 6 Bangs", ExclusivityGroup = "guaranteed_mob", // +6 Хлопунов
            },
            new ChaosEvent("i_dont_want_see_u", "I don't want see u", EventTier.Bad)
            {
                AltNames = new List<string> { "Bowtie Trouble",
                    "Bowtie Incoming"
                },
                ForceSpecificEnemyExactName = "Enemy - Bowtie", ExclusivityGroup = "guaranteed_mob", // +1 Бабочка
            },
            new ChaosEvent("headcrab", "Headcrab", EventTier.Bad)
            {
                AltNames = new List<string> { "Crab Walk" },
                ForceSpecificEnemyExactName = "Enemy - Head Grabber", ExclusivityGroup = "guaranteed_mob", // +1 Краб
            },
            new ChaosEvent("kidnapping", "Kidnapping", EventTier.Bad)
            {
                AltNames = new List<string> { "Hidden Danger" },
                ForceSpecificEnemyExactName = "Enemy - Hidden", ExclusivityGroup = "guaranteed_mob", // +1 Хм...
            },
            new ChaosEvent("i_didnt_like_when_u_look_me", "I didn't like, when u look me", EventTier.Bad)
            {
                AltNames = new List<string> { "Robe Alert",
                    "Don't Stare"
                },
                ForceSpecificEnemyExactName = "Enemy - Robe", ExclusivityGroup = "guaranteed_mob", // +1 Малыш
            },
            new ChaosEvent("do_not_touch_my_scrap", "DO NOT TOUCH MY SCRAP!!!", EventTier.Bad)
            {
                AltNames = new List<string> { "Rugrat Rage",
                    "Scrap Thief"
                },
                ForceSpecificEnemyExactName = "Enemy Group - 10 Gnomes", ExclusivityGroup = "guaranteed_mob", // +10 Гномов
            },
        };

        // ── ОЧЕНЬ ПЛОХО ──
        public static readonly List<ChaosEvent> ReallyBad = new List<ChaosEvent>
        {
            new ChaosEvent("really_bad_news", "Really bad news", EventTier.ReallyBad)
            {
                // All three enemy multipliers are raised at once, so a hit from a faster enemy
                // deals three times the damage and it takes three times as many hits to kill.
                EnemyHealthMultiplier = 3f, EnemySpeedMultiplier = 3f, EnemyDamageMultiplier = 3f, // фактор х3
            },
            new ChaosEvent("who_steal_my_upgrade", "Who steal my upgrade!!", EventTier.ReallyBad)
            {
                AltNames = new List<string> { "Upgrade Thief",
                    "Lost Upgrade"
                },
                StealUpgradeFromOneRandomPlayer = -1, // -1 прокачка у случайного игрока
            },
            new ChaosEvent("boooom", "Boooom?!", EventTier.ReallyBad)
            {
                AltNames = new List<string> { "Grenade Rain",
                    "Bomb Drop"
                },
                GrenadePercentChancePerSecond = 0.5f, // 0.5% шанс гранаты в секунду
            },
            new ChaosEvent("we_die_in_the_dark", "We die in the dark", EventTier.ReallyBad)
            {
                AltNames = new List<string> { "Total Blackout" },
                TriggerFullBlackout = true, // полная тьма
            },
        };

        // ── СЛИШКОМ ПЛОХО — все типы врагов ──
        public static readonly List<ChaosEvent> TooMuchBad = new List<ChaosEvent>
        {
            new ChaosEvent("every_every_and_every", "Every. Every and Every...", EventTier.TooMuchBad)
            {
                // The only TooMuchBad entry. The forced flag is the whole effect, and no
                // ExclusivityGroup is set on it.
                AltNames = new List<string> { "All Out",
                    "Full Army"
                },
                ForceAllEnemyTypes = true,
            },
        };

        /// <summary>
        /// Returns the shared static list itself, not a copy, so a caller that edits it changes the
        /// table for every later roll.
        /// </summary>
        public static List<ChaosEvent> ForTier(EventTier tier)
        {
            // The table keeps one list per EventTier value. A new tier must get its own case here,
            // or it quietly falls through to Neutral.
            switch (tier)
            {
                case EventTier.VeryGood: return VeryGood;
                case EventTier.Good: return Good;
                case EventTier.Neutral: return Neutral;
                case EventTier.Bad: return Bad;
                case EventTier.ReallyBad: return ReallyBad;
                case EventTier.TooMuchBad: return TooMuchBad;
                // An undefined tier value, for example a cast int, yields Neutral events, so the
                // roll does nothing instead of throwing.
                default: return Neutral;
            }
        }

        /// <summary>
        /// Builds the id lookup once from all six tier lists. A duplicate id does not throw: the
        /// entry added later replaces the earlier one, so ids must be unique across every tier.
        /// </summary>
        private static Dictionary<string, ChaosEvent> BuildIndex()
        {
            var dict = new Dictionary<string, ChaosEvent>();
            void AddAll(List<ChaosEvent> list)
            {
                foreach (var e in list) dict[e.Id] = e;
            }
            // Order sets which entry wins on a duplicate id. With this order, the worse-tier entry
            // replaces the better-tier one.
            AddAll(VeryGood); AddAll(Good); AddAll(Neutral); AddAll(Bad); AddAll(ReallyBad); AddAll(TooMuchBad);
            return dict;
        }

        /// <summary>
        /// This static field is initialised after the tier lists because it is declared below them.
        /// If it moved above them, BuildIndex would read null lists and the type initialiser would
        /// throw.
        /// </summary>
        private static readonly Dictionary<string, ChaosEvent> ById = BuildIndex();

        /// <summary>
        /// Ids are matched case-sensitively. A null id makes Dictionary throw
        /// ArgumentNullException; it does not return false.
        /// </summary>
        public static bool TryGetById(string id, out ChaosEvent chaosEvent) => ById.TryGetValue(id, out chaosEvent);
    }
}
