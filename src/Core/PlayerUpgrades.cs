using System;
using System.Collections.Generic;

namespace REPOChaosDirector.Core
{
    // Апгрейды, которые раздаём игроку через PunManager.
    internal enum UpgradeType
    {
        /// <summary>
        /// Each value needs a matching entry in MethodNames, or Grant hits a KeyNotFoundException
        /// and only logs it.
        /// </summary>
        Health, Energy, ExtraJump, MapPlayerCount, TumbleLaunch, TumbleClimb, DeathHeadBattery,
        TumbleWings, SprintSpeed, CrouchRest, GrabStrength, ThrowStrength, GrabRange,
    }

    /// <summary>
    /// Reaches the game's own PunManager upgrade methods by name through Harmony reflection, so a
    /// renamed game method fails at run time and is only logged.
    /// </summary>
    internal static class PlayerUpgrades
    {
        /// <summary>
        /// Values are method names on PunManager, each called with the arguments (steamId, levels).
        /// </summary>
        private static readonly Dictionary<UpgradeType, string> MethodNames = new Dictionary<UpgradeType, string>
        {
            { UpgradeType.Health, "UpgradePlayerHealth" },
            { UpgradeType.Energy, "UpgradePlayerEnergy" },
            { UpgradeType.ExtraJump, "UpgradePlayerExtraJump" },
            { UpgradeType.MapPlayerCount, "UpgradeMapPlayerCount" },
            { UpgradeType.TumbleLaunch, "UpgradePlayerTumbleLaunch" },
            { UpgradeType.TumbleClimb, "UpgradePlayerTumbleClimb" },
            { UpgradeType.DeathHeadBattery, "UpgradeDeathHeadBattery" },
            { UpgradeType.TumbleWings, "UpgradePlayerTumbleWings" },
            { UpgradeType.SprintSpeed, "UpgradePlayerSprintSpeed" },
            { UpgradeType.CrouchRest, "UpgradePlayerCrouchRest" },
            { UpgradeType.GrabStrength, "UpgradePlayerGrabStrength" },
            { UpgradeType.ThrowStrength, "UpgradePlayerThrowStrength" },
            { UpgradeType.GrabRange, "UpgradePlayerGrabRange" },
        };

        // Кладёт levels апгрейдов конкретному игроку. Ошибки глотаем и пишем в лог.
        public static void Grant(string steamId, UpgradeType type, int levels)
        {
            // Zero levels is a no-op. Negative levels are passed through to the game method
            // unchanged. With no PunManager or no player id, the call is skipped without any log
            // entry.
            if (levels == 0 || PunManager.instance == null || string.IsNullOrEmpty(steamId)) return;
            try
            {
                // The indexer throws if the type has no mapping; the catch below turns that into a
                // log line.
                string method = MethodNames[type];
                // Traverse finds the method by name and argument types, and GetValue performs the
                // call. A missing method or a wrong signature ends up in the catch, or does
                // nothing, depending on Traverse.
                HarmonyLib.Traverse.Create(PunManager.instance).Method(method, new object[] { steamId, levels }).GetValue();
            }
            catch (Exception ex)
            {
                // Any failure is logged rather than rethrown, so one failed grant does not stop
                // the caller's loop over players.
                Plugin.Log.LogError($"[ChaosDirector] Не удалось выдать апгрейд {type} игроку {steamId}: {ex}");
            }
        }
    }
}
