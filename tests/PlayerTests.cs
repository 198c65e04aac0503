/*
 * Tests the per-player effects: the currency bonus at level start, the grants delivered through
 * AddToStatsManagerRPC, per-frame energy and speed scaling, periodic healing, and the extra life.
 * Ready-time effects are tracked per roll, so calling AddToStatsManagerRPC twice checks that they
 * are granted only once. Frame effects are driven by Engine.Frame with an explicit delta in
 * seconds. Upgrade levels are read from PunManager by steamID through Host.Levels, so an avatar
 * needs an id before any grant can be seen.
 */
using System.Collections.Generic;
using System.Linq;
using Photon.Pun;
using REPOChaosDirector.Core;
using UnityEngine;
using Xunit;

namespace REPOChaosDirector.Tests
{
    public class PlayerTests
    {
        [Fact]
        public void LevelStart_OnTheHost_AddsTheRolledCurrencyBonusInThousands()
        {
            Host.NewLevel();
            SemiFunc.StatSetRunCurrency(20);
            Host.Settings(15, 15, veryGood: 1f);

            Host.StartLevel();

            // Starting from 20, the asserted range of 29 to 34 allows a rolled bonus of 9 to 14.
            Assert.InRange(SemiFunc.StatGetRunCurrency(), 29, 34);
        }

        [Fact]
        public void PlayerReady_GrantsUpgrades_Heals_SpawnsSuppliesAndScooter_OncePerRoll()
        {
            Host.NewLevel();
            Supplies();
            PlayerAvatar player = Host.Player("me");
            Host.SetEvents("goodman_gives_u_buffs", "just_be_happy", "fresh_start", "supples", "semiscouters");

            player.AddToStatsManagerRPC();
            // The second call must change nothing; every assertion below matches exactly one
            // application.
            player.AddToStatsManagerRPC();

            // Upgrade levels from the active events: energy 2, health 3 and grab strength 1.
            Assert.Equal(new Dictionary<string, int> { ["UpgradePlayerEnergy"] = 2, ["UpgradePlayerHealth"] = 3, ["UpgradePlayerGrabStrength"] = 1 }, Host.Levels(player));
            // Health goes from the 40 that Host.Player set to 100.
            Assert.Equal(100, player.playerHealth.health);
            // The supplies event instantiates three health packs from the shop's item prefab.
            Assert.Equal(3, Host.Clones().Count(g => g.name == "Items/Item Health Pack(Clone)"));
            GameObject scooter = Assert.Single(Host.Clones(), g => g.name == "Items/Item Vehicle Semiscooter Small(Clone)");
            // With the player at the origin, the scooter sits 2 units along z.
            Assert.Equal(2f, scooter.transform.position.z);
        }

        [Fact]
        public void PlayerReady_OnAClient_SpawnsItsSuppliesAndScooter()
        {
            Host.NewLevel();
            Supplies();
            PhotonNetwork.CreateRoom("room");
            PlayerAvatar second = Host.Player("second", false);
            Host.JoinAsSecond(Host.Player("host", false), second);
            Host.SetEvents("supples", "semiscouters");

            second.AddToStatsManagerRPC();

            // The client spawns its own supplies and scooter: four clones, the same total as the
            // three packs and one scooter of the host case.
            Assert.Equal(4, Host.Clones().Count);
        }

        /// <summary>
        /// Registers the prefabs the supplies and scooter events instantiate; the health pack is
        /// offered through the shop's potentialItems, and the scooter only as a resource path.
        /// </summary>
        private static void Supplies()
        {
            ShopManager shop = new GameObject("ShopManager").AddComponent<ShopManager>();
            shop.potentialItems.Add(new Item { name = "Item Health Pack", prefab = Host.Prefab("Items/Item Health Pack") });
            Host.Prefab("Items/Item Vehicle Semiscooter Small");
        }

        [Fact]
        public void AvatarWithNoSteamIdAtLevelStart_GetsTheEffectsWhenReadyLater()
        {
            Host.NewLevel();
            // The avatar has no steamID when the level starts, so no levels can be recorded for it
            // yet.
            PlayerAvatar player = Host.Player(null);
            Host.Settings(15, 15, veryGood: 1f);
            Host.StartLevel();
            player.steamID = "me";
            // Setting the id afterwards is not enough; nothing is granted until the avatar reports
            // ready.
            Assert.Empty(Host.Levels(player));

            player.AddToStatsManagerRPC();

            // The ready call then delivers three upgrade levels in total.
            Assert.Equal(3, Host.Levels(player).Values.Sum());
        }

        [Fact]
        public void PlayerUpdate_ScalesEnergyGainAndSpeeds()
        {
            Host.NewLevel();
            PlayerController controller = Host.Player("me").GetComponent<PlayerController>();
            controller.EnergyCurrent = 0f;
            Host.SetEvents("lit_energy", "haste");

            Engine.Frame(1f);

            // Starting from zero, one second of frame gives 6 energy; move speed becomes 3.6 and
            // sprint speed 6.
            Assert.Equal(6f, controller.EnergyCurrent, 3);
            Assert.Equal(3.6f, controller.MoveSpeed, 3);
            Assert.Equal(6f, controller.SprintSpeed, 3);
            // The original speeds hold the scaled values as well, not only the current ones.
            Assert.Equal(3.6f, controller.playerOriginalMoveSpeed, 3);
            Assert.Equal(6f, controller.playerOriginalSprintSpeed, 3);
        }

        [Fact]
        public void Haste_AppliesOncePerRoll_NotEachFrame()
        {
            Host.NewLevel();
            PlayerController controller = Host.Player("me").GetComponent<PlayerController>();
            Host.SetEvents("haste");

            // Two frames of the same roll leave the move speed at 3.6, so the speed is not
            // multiplied again each frame.
            Engine.Frame(0.1f);
            Engine.Frame(0.1f);

            Assert.Equal(3.6f, controller.MoveSpeed, 3);
        }

        [Fact]
        public void EnergyGain_IsCappedAtEnergyStart_AndAFrameThatLosesEnergyIsLeftAlone()
        {
            Host.NewLevel();
            PlayerController controller = Host.Player("me").GetComponent<PlayerController>();
            Host.SetEvents("lit_energy");
            controller.EnergyCurrent = 39f;

            Engine.Frame(1f);
            // From 39, the frame's gain is capped at 40, which the test name gives as EnergyStart.
            Assert.Equal(40f, controller.EnergyCurrent);

            controller.EnergyCurrent = 50f;
            // From 50 the frame ends at 40; the test treats this as a frame that loses energy, and
            // the event adds nothing to it.
            Engine.Frame(1f);
            Assert.Equal(40f, controller.EnergyCurrent);
        }

        [Fact]
        public void PeriodicHeal_ComesOnlyAfter20Seconds()
        {
            Host.NewLevel();
            PlayerAvatar player = Host.Player("me");
            // Max health is raised to 200 so that the cap cannot be what holds the heal back.
            player.playerHealth.maxHealth = 200;
            Host.SetEvents("healthy_help");

            // Nineteen one-second frames leave health at 40; the twentieth second brings the first
            // +1.
            for (int i = 0; i < 19; i++) Engine.Frame(1f);
            Assert.Equal(40, player.playerHealth.health);

            Engine.Frame(1f);
            Assert.Equal(41, player.playerHealth.health);
        }

        [Fact]
        public void ExtraLife_SkipsTheFirstDeathOfTheRoll_AndHealsHalfOfMaxHealth()
        {
            Host.NewLevel();
            PlayerAvatar player = Host.Player("me");
            Host.SetEvents("give_me_one_chance");

            player.PlayerDeath();

            // The death is cancelled: deadSet stays false and health becomes 90 instead of the 40
            // it had.
            Assert.False(player.deadSet);
            Assert.Equal(90, player.playerHealth.health);
        }

        [Fact]
        public void ExtraLife_TheSecondDeathInTheSameRollGoesThrough()
        {
            Host.NewLevel();
            PlayerAvatar player = Host.Player("me");
            Host.SetEvents("give_me_one_chance");

            player.PlayerDeath();
            player.PlayerDeath();

            // The extra life is used up after one death per roll, so the second death sets
            // deadSet.
            Assert.True(player.deadSet);
        }
    }
}
