/*
 * Tests how active chaos events change an EnemyDirector's spawn list, enemy count and name dump,
 * and how they scale one enemy's health, navigation speed, acceleration and damage to players.
 * Each test first calls Host.NewLevel to reset the shared static state, then builds the objects it
 * needs. It sets the active events with Host.SetEvents, calls the game method the events act on,
 * and reads the resulting fields. Director and Names are the shared helpers for building a
 * three-pool director and reading back its list.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using Xunit;

namespace REPOChaosDirector.Tests
{
    public class EnemyTests
    {
        /// <summary>
        /// Puts exactly one named setup into each difficulty pool, so the bans and forced spawns of
        /// the events can be checked by those names alone.
        /// </summary>
        private static EnemyDirector Director(string pool1, string pool2, string pool3)
        {
            EnemyDirector director = new GameObject("EnemyDirector").AddComponent<EnemyDirector>();
            director.enemiesDifficulty1.Add(new EnemySetup { name = pool1 });
            director.enemiesDifficulty2.Add(new EnemySetup { name = pool2 });
            director.enemiesDifficulty3.Add(new EnemySetup { name = pool3 });
            return director;
        }

        /// <summary>
        /// Flattens enemyList into names in list order, so each assertion also checks the order of
        /// spawns and not just membership.
        /// </summary>
        private static List<string> Names(EnemyDirector director) => director.enemyList.Select(e => e.name).ToList();

        [Fact]
        public void AmountSetup_ForcesAllAndExactName_BansByNamePart_AndShiftsTotalAmount()
        {
            Host.NewLevel();
            EnemyDirector director = Director("Enemy - Gnome", "Enemy - Elsa", "Enemy - Hunter");
            Host.SetEvents("every_every_and_every", "i_hope_u_like_dogs", "no_childrens");

            director.AmountSetup();

            // With these events active, the Gnome from pool one never appears, and Elsa and Hunter
            // alternate through all five entries; totalAmount matches that length.
            Assert.Equal(new[] { "Enemy - Elsa", "Enemy - Hunter", "Enemy - Elsa", "Enemy - Hunter", "Enemy - Elsa" }, Names(director));
            Assert.Equal(5, director.totalAmount);
        }

        [Fact]
        public void WhenBansRemoveEveryEnemy_OneUnbannedEnemyFromThePoolsComesBack()
        {
            Host.NewLevel();
            EnemyDirector director = Director("Enemy - Gnome", "Enemy - Duck", "Enemy - Shadow");
            // Only pools one and three are asked for, and the event bans both of their enemies;
            // Duck, from the unrequested pool two, can therefore only come from the refill that
            // runs when bans empty the list.
            director.amountPerPool = new[] { 1, 0, 1 };
            Host.SetEvents("no_childrens");

            director.AmountSetup();

            Assert.Equal(new[] { "Enemy - Duck" }, Names(director));
            Assert.Equal(1, director.totalAmount);
        }

        [Fact]
        public void NegativeCountDelta_KeepsAtLeastOneEnemy()
        {
            Host.NewLevel();
            EnemyDirector director = Director("Enemy - Gnome", "Enemy - Duck", "Enemy - Shadow");
            // Only one enemy is requested, so a negative count change would bring it to zero
            // without the floor of one.
            director.amountPerPool = new[] { 1, 0, 0 };
            Host.SetEvents("less_resistance");

            director.AmountSetup();

            Assert.Equal(new[] { "Enemy - Gnome" }, Names(director));
            Assert.Equal(1, director.totalAmount);
        }

        [Fact]
        public void EnemyHealthSpeedDamage_AndPlayersDamage_ScaleByTheEventsProduct()
        {
            Host.NewLevel();
            Host.SetEvents("really_bad_news", "the_weakest_of_today", "overpower");
            GameObject enemy = new GameObject("Enemy");

            EnemyHealth health = enemy.AddComponent<EnemyHealth>();
            NavMeshAgent agent = enemy.AddComponent<NavMeshAgent>();
            enemy.AddComponent<EnemyNavMeshAgent>();
            HurtCollider hurt = enemy.AddComponent<HurtCollider>();
            // healthCurrent ends 15 below health, so the 10-point hit is also scaled by the active
            // events.
            health.Hurt(10, new Vector3(0f, 0f, 1f));

            Assert.Equal(225, health.health);
            Assert.Equal(210, health.healthCurrent);
            Assert.Equal(10.5f, agent.speed, 3);
            Assert.Equal(24f, agent.acceleration, 3);
            Assert.Equal(30, hurt.playerDamage);
        }

        [Fact]
        public void DumpEnemyNames_LogsThePoolsOnce_OnlyWhileTheSettingIsOn()
        {
            Host.NewLevel();
            EnemyDirector director = Director("Enemy - Gnome", "Enemy - Duck", "Enemy - Shadow");

            // Capture swaps Console.Out for the call, so this reads only what this AmountSetup
            // printed.
            Assert.DoesNotContain("DumpEnemyNames", Host.Capture(director.AmountSetup));

            Plugin.DumpEnemyNames.Value = true;
            string dump = Host.Capture(director.AmountSetup);
            // A second call with the setting still on prints nothing tagged, so the dump happens
            // once rather than on every AmountSetup.
            string again = Host.Capture(director.AmountSetup);
            Plugin.DumpEnemyNames.Value = false;

            Assert.Contains("=== enemiesDifficulty1 (1) ===", dump);
            Assert.Contains("[DumpEnemyNames] Enemy - Duck", dump);
            Assert.Contains("=== enemiesDifficulty3 (1) ===", dump);
            Assert.DoesNotContain("DumpEnemyNames", again);
        }
    }
}
