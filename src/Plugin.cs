/*
 * BepInEx entry point. On Awake it binds every setting as a static config entry that the patches
 * and UI read, creates the event panel, then applies all Harmony patches in this assembly. UI
 * creation and patching sit in separate try blocks, so if one fails the error is logged and the
 * other still runs.
 */
using System;
using BepInEx;
using BepInEx.Configuration;
using BepInEx.Logging;
using HarmonyLib;
using UnityEngine;
using REPOChaosDirector.Core;
using REPOChaosDirector.UI;

namespace REPOChaosDirector
{
    [BepInPlugin(PluginGuid, PluginName, PluginVersion)]
    public class Plugin : BaseUnityPlugin
    {
        public const string PluginGuid = "selbelio.repo.chaosdirector";
        public const string PluginName = "Chaos Director";
        public const string PluginVersion = "0.8.0";

        /// <summary>
        /// Static so the patch classes can log through Plugin.Log; it is null until Awake assigns
        /// it.
        /// </summary>
        internal static ManualLogSource Log;

        /// <summary>
        /// These static entries are read through .Value when used, so other code must run after
        /// Awake has bound them; ChaosPanelUI, for one, reads PanelKey.Value every frame.
        /// </summary>
        public static ConfigEntry<int> MinActiveEvents;
        public static ConfigEntry<int> BaseMaxActiveEvents;
        public static ConfigEntry<int> AbsoluteMaxActiveEvents;
        public static ConfigEntry<float> ExtraEventChance;
        public static ConfigEntry<float> WeightVeryGood;
        public static ConfigEntry<float> WeightGood;
        public static ConfigEntry<float> WeightNeutral;
        public static ConfigEntry<float> WeightBad;
        public static ConfigEntry<float> WeightReallyBad;
        public static ConfigEntry<float> WeightTooMuchBad;
        public static ConfigEntry<float> BadPricePercent;
        public static ConfigEntry<float> BadDurabilityPercent;
        public static ConfigEntry<float> BadFragilityPercent;
        public static ConfigEntry<float> ReallyBadPricePercent;
        public static ConfigEntry<float> ReallyBadDurabilityPercent;
        public static ConfigEntry<float> ReallyBadFragilityPercent;
        public static ConfigEntry<float> TooMuchBadPricePercent;
        public static ConfigEntry<float> TooMuchBadDurabilityPercent;
        public static ConfigEntry<float> TooMuchBadFragilityPercent;
        public static ConfigEntry<KeyCode> PanelKey;
        public static ConfigEntry<bool> DumpEnemyNames;

        /// <summary>
        /// Harmony instance keyed by the plugin GUID and used by the PatchAll call below.
        /// </summary>
        private readonly Harmony _harmony = new Harmony(PluginGuid);

        private void Awake()
        {
            Log = Logger;

            // Config.Bind creates the entry with the given default if the config file lacks the
            // key and otherwise loads the saved value, so these defaults apply only to missing
            // keys.
            MinActiveEvents = Config.Bind("Events", "MinActiveEvents", 1, "Минимальное число одновременно активных событий за уровень.");
            BaseMaxActiveEvents = Config.Bind("Events", "BaseMaxActiveEvents", 4, "Базовый максимум одновременных событий (обычный случай).");
            AbsoluteMaxActiveEvents = Config.Bind("Events", "AbsoluteMaxActiveEvents", 5, "Абсолютный потолок — выше него количество событий никогда не поднимется.");
            ExtraEventChance = Config.Bind("Events", "ExtraEventChance", 0.2f, "Шанс (0-1) добавить ещё одно событие сверх базового максимума, вплоть до AbsoluteMaxActiveEvents.");

            // Six tier weights, one for each tier named in EventTier; the defaults sum to 55.
            WeightVeryGood = Config.Bind("Weights", "VeryGood", 3f, "Шанс события уровня VeryGood.");
            WeightGood = Config.Bind("Weights", "Good", 11f, "Шанс события уровня Good.");
            WeightNeutral = Config.Bind("Weights", "Neutral", 9f, "Шанс события уровня Neutral.");
            WeightBad = Config.Bind("Weights", "Bad", 29f, "Шанс события уровня Bad.");
            WeightReallyBad = Config.Bind("Weights", "ReallyBad", 2f, "Шанс события уровня ReallyBad.");
            WeightTooMuchBad = Config.Bind("Weights", "TooMuchBad", 1f, "Шанс события уровня TooMuchBad.");

            // Each tier gets its own section, which lets the same three key names repeat across
            // Bad, ReallyBad and TooMuchBad.
            BadPricePercent = Config.Bind("TierScaling.Bad", "PricePercent", 0.04f, "Цена valuables, % за каждую активную единицу Bad.");
            BadDurabilityPercent = Config.Bind("TierScaling.Bad", "DurabilityDisplayPercent", 0.04f, "Отображаемая прочность, % за каждую активную единицу Bad.");
            BadFragilityPercent = Config.Bind("TierScaling.Bad", "FragilityPercent", -0.06f, "Реальная хрупкость (fragilityMultiplier), % за каждую активную единицу Bad.");

            ReallyBadPricePercent = Config.Bind("TierScaling.ReallyBad", "PricePercent", 0.16f, "Цена valuables, % за каждую активную единицу ReallyBad.");
            ReallyBadDurabilityPercent = Config.Bind("TierScaling.ReallyBad", "DurabilityDisplayPercent", 0.15f, "Отображаемая прочность, % за каждую активную единицу ReallyBad.");
            ReallyBadFragilityPercent = Config.Bind("TierScaling.ReallyBad", "FragilityPercent", -0.25f, "Реальная хрупкость, % за каждую активную единицу ReallyBad.");

            TooMuchBadPricePercent = Config.Bind("TierScaling.TooMuchBad", "PricePercent", 0.35f, "Цена valuables, % за каждую активную единицу TooMuchBad.");
            TooMuchBadDurabilityPercent = Config.Bind("TierScaling.TooMuchBad", "DurabilityDisplayPercent", 0.29f, "Отображаемая прочность, % за каждую активную единицу TooMuchBad.");
            TooMuchBadFragilityPercent = Config.Bind("TierScaling.TooMuchBad", "FragilityPercent", -0.5f, "Реальная хрупкость, % за каждую активную единицу TooMuchBad.");

            // ChaosPanelUI reads this every frame to decide whether the panel is shown.
            PanelKey = Config.Bind("UI", "PanelKey", KeyCode.K, "Клавиша, при удержании которой показывается панель активных событий.");
            DumpEnemyNames = Config.Bind("Debug", "DumpEnemyNames", false, "Один раз вывести в лог имена врагов из всех трёх пулов сложности (для настройки событий).");

            try
            {
                // Created before patching, so the panel exists even if PatchAll throws.
                ChaosPanelUI.EnsureCreated();
            }
            catch (Exception ex)
            {
                Log.LogError($"Не удалось создать UI: {ex}");
            }

            try
            {
                // PatchAll scans this assembly for classes marked [HarmonyPatch] and applies each
                // one.
                _harmony.PatchAll();
            }
            catch (Exception ex)
            {
                Log.LogError($"PatchAll() упал с ошибкой — часть патчей могла не применится: {ex}");
            }

            // Logged even if either step above failed.
            Log.LogInfo($"Chaos Director v{PluginVersion} loaded.");
        }
    }
}
