// Stand-in for the Photon room server (Photon.Pun, ExitGames.Client.Photon), written from the
// plug-in's callers: rooms live in this process, so every player the host part plays reads the
// same room's properties. CreateRoom, JoinRoom and LeaveRoom are the host part's handles.
using System.Collections.Generic;
using ExitGames.Client.Photon;
using UnityEngine;

namespace ExitGames.Client.Photon
{
    public class Hashtable : Dictionary<object, object>
    {
    }
}

namespace Photon.Pun
{
    public class Room
    {
        public Room(string name) => Name = name;

        public string Name { get; }

        public Hashtable CustomProperties { get; } = new Hashtable();

        /// <summary>
        /// Stores each key, so each player in the room reads it.
        /// </summary>
        public bool SetCustomProperties(Hashtable propertiesToSet)
        {
            foreach (KeyValuePair<object, object> pair in propertiesToSet)
            {
                CustomProperties[pair.Key] = pair.Value;
            }
            return true;
        }
    }

    public static class PhotonNetwork
    {
        private static readonly Dictionary<string, Room> Rooms = new Dictionary<string, Room>();

        public static Room CurrentRoom { get; private set; }

        public static bool InRoom => CurrentRoom != null;

        public static bool IsMasterClient { get; private set; }

        /// <summary>
        /// Host part: creates a room and plays its master client.
        /// </summary>
        public static bool CreateRoom(string roomName)
        {
            CurrentRoom = Rooms[roomName] = new Room(roomName);
            IsMasterClient = true;
            return true;
        }

        /// <summary>
        /// Host part: joins a room created before, as a player that is not the master client.
        /// </summary>
        public static bool JoinRoom(string roomName)
        {
            if (!Rooms.TryGetValue(roomName, out Room room)) return false;
            CurrentRoom = room;
            IsMasterClient = false;
            return true;
        }

        /// <summary>
        /// Host part: back to single player.
        /// </summary>
        public static void LeaveRoom()
        {
            CurrentRoom = null;
            IsMasterClient = false;
        }

        /// <summary>
        /// A room object: only the master client may create one; null for any other client.
        /// </summary>
        public static GameObject InstantiateRoomObject(string prefabName, Vector3 position, Quaternion rotation) =>
            IsMasterClient ? Instantiate(prefabName, position, rotation) : null;

        /// <summary>
        /// An object this client owns: instantiates what Resources holds under that name; null when
        /// it holds nothing.
        /// </summary>
        public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation)
        {
            GameObject prefab = Resources.Load<GameObject>(prefabName);
            return prefab == null ? null : Object.Instantiate(prefab, position, rotation);
        }
    }
}
