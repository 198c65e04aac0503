/*
 * Shares the host's roll with other clients through Photon room custom properties: the event ids
 * as one comma-separated string, plus the steal victim's Steam id. Clients rebuild the list by
 * looking up each id in EventTable, so ids they cannot resolve are lost.
 */
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;
using Photon.Pun;
using REPOChaosDirector.Core;

namespace REPOChaosDirector.Networking
{
    internal static class ChaosNetworking
    {
        private const string EventIdsKey = "ChaosEventIds";
        private const string StealVictimKey = "ChaosStealVictim";

        public static void PublishToRoom(List<ChaosEvent> events, string stealVictimSteamId)
        {
            if (!SemiFunc.IsMultiplayer() || !PhotonNetwork.InRoom)
            {
                return;
            }

            string idList = string.Join(",", events.Select(e => e.Id));

            // A missing victim is stored as an empty string and read back as null.
            Hashtable props = new Hashtable
            {
                { EventIdsKey, idList },
                { StealVictimKey, stealVictimSteamId ?? "" }
            };

            PhotonNetwork.CurrentRoom.SetCustomProperties(props);
        }

        public static bool TryReadFromRoom(out List<ChaosEvent> events, out string stealVictimSteamId)
        {
            events = new List<ChaosEvent>();
            stealVictimSteamId = null;

            if (!PhotonNetwork.InRoom || PhotonNetwork.CurrentRoom == null)
            {
                return false;
            }

            Hashtable props = PhotonNetwork.CurrentRoom.CustomProperties;

            // False means nothing has been published yet. True with an empty list means the host
            // published zero events.
            if (!props.TryGetValue(EventIdsKey, out object raw))
            {
                return false;
            }

            string idList = raw as string;

            if (string.IsNullOrEmpty(idList))
            {
                return true;
            }

            string[] ids = idList.Split(',');

            foreach (string id in ids)
            {
                // Ids unknown to the local table are dropped silently.
                if (EventTable.TryGetById(id, out ChaosEvent evt))
                {
                    events.Add(evt);
                }
            }

            if (props.TryGetValue(StealVictimKey, out object stealRaw))
            {
                string stealId = stealRaw as string;
                stealVictimSteamId = string.IsNullOrEmpty(stealId) ? null : stealId;
            }

            return true;
        }
    }
}
