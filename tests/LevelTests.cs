/*
 * Tests the level-side effects of events: valuable price and fragility scaling, the haul goal, and
 * the blackout, fog, charging-station and grenade hazards. The valuable tests call
 * DollarValueSetLogic directly. The hazard tests build a level's managers through Level and let
 * Engine.Frame run the per-frame logic for the events set on EventState. Spawned grenades are
 * found as objects whose names end in "(Clone)", so each assertion counts every such object in the
 * scene.
 */
using System;
using System.Collections.Generic;
using Photon.Pun;
using REPOChaosDirector.Core;
using UnityEngine;
using Xunit;

namespace REPOChaosDirector.Tests
{
    public class LevelTests
    {
        /// <summary>
        /// Builds a valuable together with its impact detector; with isValuable false, it gives an
        /// object whose fragility the events are expected to leave alone.
        /// </summary>
        private static ValuableObject Valuable(out PhysGrabObjectImpactDetector detector, bool isValuable = true)
        {
            GameObject go = new GameObject("Valuable");
            ValuableObject valuable = go.AddComponent<ValuableObject>();
            detector = go.AddComponent<PhysGrabObjectImpactDetector>();
            detector.isValuable = isValuable;
            return valuable;
        }

        [Fact]
        public void Valuables_ValueScaledOnce_FragilityOfValuablesOnly()
        {
            Host.NewLevel();
            Host.SetEvents("here_live_bussisman", "reaaaally_durablity");
            ValuableObject valuable = Valuable(out PhysGrabObjectImpactDetector detector);
            Valuable(out PhysGrabObjectImpactDetector other, isValuable: false);

            valuable.DollarValueSetLogic();
            // One frame passes after the value is set, and the asserted value is still 1250, so
            // frame updates do not scale the price again.
            Engine.Frame(0.1f);

            // Both current and original hold 1250, so the scaled price is written to the original
            // as well, not only to the current value.
            Assert.Equal(1250f, valuable.dollarValueCurrent, 2);
            Assert.Equal(1250f, valuable.dollarValueOriginal, 2);
            Assert.Equal(0.8f, detector.fragilityMultiplier, 4);
            // The detector that is not a valuable keeps its fragility multiplier at exactly 1.
            Assert.Equal(1f, other.fragilityMultiplier);
        }

        [Fact]
        public void TierScaling_CompoundsPerActiveEventOfTheTier()
        {
            Host.NewLevel();
            Host.SetEvents("carefully", "hunger");
            ValuableObject valuable = Valuable(out _);

            valuable.DollarValueSetLogic();

            // Each active event of the tier multiplies the price again: with a percent of 0.1, the
            // price would be 1000 × 1.1 × 1.1 = 1210.
            Assert.Equal(1000f * (float)Math.Pow(1f + Plugin.BadPricePercent.Value, 2), valuable.dollarValueCurrent, 2);
        }

        [Fact]
        public void AValueAlreadySet_IsNotScaledAgain()
        {
            Host.NewLevel();
            Host.SetEvents("here_live_bussisman");
            ValuableObject valuable = Valuable(out _);

            valuable.DollarValueSetLogic();
            valuable.DollarValueSetLogic();

            // The second call finds a value already set and leaves it at 1250; scaling it again
            // would give 1562.5.
            Assert.Equal(1250f, valuable.dollarValueCurrent, 2);
        }

        [Fact]
        public void HaulGoal_IsMultipliedByTheEventsProduct_AndRounded()
        {
            Host.NewLevel();
            Host.SetEvents("extraction_boost", "taxman_support");
            RoundDirector round = new GameObject("RoundDirector").AddComponent<RoundDirector>();

            round.StartRoundLogic(1000);

            // A base of 1000 passes through both events' multipliers and is rounded to the integer
            // 425.
            Assert.Equal(425, round.haulGoal);
        }

        /// <summary>
        /// Builds the managers the hazard events act on. The extraction point carries the grenade
        /// prefab, registered under its resource path, so a thrown grenade is named by that path
        /// plus "(Clone)".
        /// </summary>
        private static (LightManager, EnvironmentDirector, ChargingStation) Level()
        {
            new GameObject("RoundDirector").AddComponent<RoundDirector>();
            new GameObject("Extraction Point").AddComponent<ExtractionPoint>().grenadeRef = Host.Prefab("Items/Item Grenade Explosive");
            return (new GameObject("LightManager").AddComponent<LightManager>(),
                new GameObject("EnvironmentDirector").AddComponent<EnvironmentDirector>(),
                new GameObject("ChargingStation").AddComponent<ChargingStation>());
        }

        /// <summary>
        /// Built here instead of taken from the table, with a chance of 100 per second, so a
        /// one-second frame is expected to throw exactly one grenade.
        /// </summary>
        private static ChaosEvent Grenades() => new ChaosEvent("grenades", "Grenades", EventTier.ReallyBad) { GrenadePercentChancePerSecond = 100f };

        [Fact]
        public void Hazards_Blackout_Fog_GrenadeAtAPlayer_FullChargingStation()
        {
            Host.NewLevel();
            PlayerAvatar player = Host.Player("me");
            player.transform.position = new Vector3(1f, 0f, 2f);
            (LightManager lights, EnvironmentDirector environment, ChargingStation station) = Level();
            List<ChaosEvent> events = Host.Events("we_die_in_the_dark", "i_didnt_see_my_friend", "extra_power");
            events.Add(Grenades());
            EventState.SetActive(events);

            Engine.Frame(1f);

            Assert.False(lights.lightsOn);
            Assert.False(lights.emissionsOn);
            // Fog start, fog end and the red and blue parts of the fog colour are compared as one
            // tuple.
            Assert.Equal((1f, 10f, 0.55f, 0.58f), (environment.FogStartDistanceNew, environment.FogEndDistanceNew, environment.FogColorNew.r, environment.FogColorNew.b));
            // The charging station reads as fully charged: total 100, float and scale at 1, and 40
            // segments.
            Assert.Equal((100, 1f, 1f, 40), (station.chargeTotal, station.chargeFloat, station.chargeScale, station.chargeSegmentCurrent));
            GameObject grenade = Assert.Single(Host.Clones());
            Assert.Equal("Items/Item Grenade Explosive(Clone)", grenade.name);
            // The grenade lands at the player's x and z, 0.2 above the player's y of 0.
            Assert.Equal((1f, 0.2f, 2f), (grenade.transform.position.x, grenade.transform.position.y, grenade.transform.position.z));
        }

        [Fact]
        public void Blackout_RunsOncePerRoll()
        {
            Host.NewLevel();
            (LightManager lights, _, _) = Level();
            Host.SetEvents("we_die_in_the_dark");
            Engine.Frame(1f);

            // Lights are turned back on by hand; they stay on after a second frame of the same
            // roll, so the blackout is not applied again on each frame.
            lights.lightsOn = true;
            Engine.Frame(1f);

            Assert.True(lights.lightsOn);
        }

        [Fact]
        public void Client_SpawnsNoGrenade()
        {
            Host.NewLevel();
            PhotonNetwork.CreateRoom("room");
            // Both avatars start out non-local; JoinAsSecond makes the second one local in a
            // joined room, so this process plays a client, not the host.
            Host.JoinAsSecond(Host.Player("host", false), Host.Player("second", false));
            Level();
            EventState.SetActive(new List<ChaosEvent> { Grenades() });

            Engine.Frame(1f);

            // Even with a 100 per second chance, the client creates no clone at all.
            Assert.Empty(Host.Clones());
        }
    }
}
