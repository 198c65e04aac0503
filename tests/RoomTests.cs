/*
 * Tests the multiplayer path. At level start the host rolls and publishes the event ids and a
 * steal victim as room custom properties. A client that starts its level reads these properties
 * instead of rolling. HostRoll builds a two-player room with the host as the local avatar;
 * JoinAsSecond then changes which avatar is local, so the same process goes on as the client.
 * Effects that belong to a player land on the client's own avatar, while the client adds no money.
 */
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;
using Photon.Pun;
using REPOChaosDirector.Core;
using Xunit;

namespace REPOChaosDirector.Tests
{
    public class RoomTests
    {
        /// <summary>
        /// The host of a two-player room rolls from one tier at its level start.
        /// </summary>
        private static (PlayerAvatar host, PlayerAvatar second) HostRoll(int count, float veryGood = 0f, float reallyBad = 0f)
        {
            // Equal min and max make the count exact, and weighting a single tier decides which
            // tier every event comes from.
            Host.NewLevel();
            PhotonNetwork.CreateRoom("room");
            PlayerAvatar host = Host.Player("host");
            PlayerAvatar second = Host.Player("second", false);
            Host.Settings(count, count, veryGood, reallyBad: reallyBad);
            Host.StartLevel();
            return (host, second);
        }

        [Fact]
        public void Host_PublishesEventsAndVictim_Client_ReadsThemAndAppliesItsOwnEffects()
        {
            (PlayerAvatar host, PlayerAvatar second) = HostRoll(4, reallyBad: 1f);
            List<string> published = Host.ActiveIds();

            // ChaosEventIds holds the active ids in roll order, joined by commas.
            Assert.Equal(string.Join(",", published), PhotonNetwork.CurrentRoom.CustomProperties["ChaosEventIds"]);
            // The victim is stored as one player's steamID.
            Assert.Contains(PhotonNetwork.CurrentRoom.CustomProperties["ChaosStealVictim"], new[] { "host", "second" });

            Host.JoinAsSecond(host, second);
            // The client's own haste is replaced by the room's list when its level starts.
            Host.SetEvents("haste");
            Host.StartLevel();

            Assert.Equal(published, Host.ActiveIds());
            Assert.Equal(PhotonNetwork.CurrentRoom.CustomProperties["ChaosStealVictim"], EventState.StealVictimSteamId);
        }

        [Fact]
        public void Client_AppliesItsOwnPlayerEffects_AndAddsNoMoney()
        {
            (PlayerAvatar host, PlayerAvatar second) = HostRoll(15, veryGood: 1f);
            int currency = SemiFunc.StatGetRunCurrency();

            Host.JoinAsSecond(host, second);
            Host.StartLevel();

            // Only the now-local second avatar is checked; its health and grab strength levels
            // come from the host's published ids.
            Assert.Equal(new Dictionary<string, int> { ["UpgradePlayerHealth"] = 2, ["UpgradePlayerGrabStrength"] = 1 }, Host.Levels(second));
            // The client leaves the run currency unchanged.
            Assert.Equal(currency, SemiFunc.StatGetRunCurrency());
        }

        [Fact]
        public void Client_DropsIdsItDoesNotKnow()
        {
            Host.NewLevel();
            PhotonNetwork.CreateRoom("room");
            // The list is written directly into the room; the client keeps haste and drops the id
            // its table does not know.
            PhotonNetwork.CurrentRoom.SetCustomProperties(new Hashtable { { "ChaosEventIds", "haste,from_a_newer_table" } });
            Host.JoinAsSecond(Host.Player("host", false), Host.Player("second", false));

            Host.StartLevel();

            Assert.Equal(new[] { "haste" }, Host.ActiveIds());
        }

        [Fact]
        public void Client_KeepsItsEvents_WhenTheRoomHasNoListYet()
        {
            Host.NewLevel();
            PhotonNetwork.CreateRoom("empty room");
            Host.JoinAsSecond(Host.Player("host", false), Host.Player("second", false));
            Host.SetEvents("haste");
            int rollId = EventState.RollId;

            // With no ChaosEventIds property yet, the client keeps haste, and RollId stays the
            // same, so no new roll was applied.
            Host.StartLevel();

            Assert.Equal(new[] { "haste" }, Host.ActiveIds());
            Assert.Equal(rollId, EventState.RollId);
        }

        [Fact]
        public void StealVictim_AloneLosesUpgradeLevels()
        {
            (PlayerAvatar host, PlayerAvatar second) = HostRoll(4, reallyBad: 1f);
            Host.JoinAsSecond(host, second);
            Host.StartLevel();

            PlayerAvatar victim = EventState.StealVictimSteamId == "host" ? host : second;
            PlayerAvatar other = victim == host ? second : host;
            // The victim's levels sum to -1, and no levels are recorded for the other player.
            Assert.Equal(-1, Host.Levels(victim).Values.Sum());
            Assert.Empty(Host.Levels(other));
        }
    }
}
