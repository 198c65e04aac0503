/*
 * Tests the roll at level start: count bounds, the extra-event chance, tier weights, exclusivity
 * groups and the roll id. Host.Settings writes Plugin's config entries, and StartLevel adds a
 * LevelGenerator and runs one frame; each test then reads EventState.
 */
using System.Linq;
using REPOChaosDirector.Core;
using Xunit;

namespace REPOChaosDirector.Tests
{
    public class RollTests
    {
        [Fact]
        public void LevelStart_RollsCountAndExtraEventFromWeightedTiers_WithNewRollId()
        {
            Host.NewLevel();
            Host.Settings(3, 3, veryGood: 1f, absoluteMax: 5, extraChance: 1f);
            int rollId = EventState.RollId;

            Host.StartLevel();

            // Min and max of 3 plus an extra chance of 1 give 4 events, still under the absolute
            // max of 5.
            Assert.Equal(4, EventState.Active.Count);
            Assert.All(EventState.Active, e => Assert.Equal(EventTier.VeryGood, e.Tier));
            Assert.Equal(4, Host.ActiveIds().Distinct().Count());
            // A roll increases RollId by exactly one.
            Assert.Equal(rollId + 1, EventState.RollId);
        }

        [Fact]
        public void SwappedMinAndBaseMax_StillRollWithinThem()
        {
            Host.NewLevel();
            Host.Settings(4, 2, veryGood: 1f);

            Host.StartLevel();

            // Min 4 and max 2 are given in swapped order, yet the count still falls between 2 and
            // 4.
            Assert.InRange(EventState.Active.Count, 2, 4);
        }

        [Fact]
        public void AllWeightsZero_RollNoEvents()
        {
            Host.NewLevel();
            Host.SetEvents("haste");
            Host.Settings(3, 3);

            Host.StartLevel();

            // With every weight at zero, no tier can be picked, and the roll replaces haste with
            // an empty list.
            Assert.Empty(EventState.Active);
        }

        [Fact]
        public void Roll_HoldsAtMostOneGuaranteedMob_AndNoIdTwice()
        {
            Host.NewLevel();
            Host.Settings(15, 15, bad: 1f);

            Host.StartLevel();

            // Only the Bad tier is weighted and 15 events are asked for, yet exactly one event of
            // the guaranteed_mob group is rolled and no id repeats.
            Assert.Single(EventState.Active, e => e.ExclusivityGroup == "guaranteed_mob");
            Assert.Equal(EventState.Active.Count, Host.ActiveIds().Distinct().Count());
            // More than one event still comes back, so the group limits only its own members, not
            // the size of the roll.
            Assert.True(EventState.Active.Count > 1);
        }

        [Fact]
        public void NoRoll_WhenTheRunIsNotInALevel()
        {
            Host.NewLevel();
            Host.SetEvents("haste");
            int rollId = EventState.RollId;
            Host.Settings(3, 3, veryGood: 1f);
            // With runIsLevel false, the earlier haste stays active and RollId does not change.
            SemiFunc.runIsLevel = false;

            Host.StartLevel();

            Assert.Equal(new[] { "haste" }, Host.ActiveIds());
            Assert.Equal(rollId, EventState.RollId);
        }
    }
}
