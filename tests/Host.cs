using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Photon.Pun;
using REPOChaosDirector.Core;
using UnityEngine;
using Xunit;

// The plug-in's state is static, as it is in the game: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace REPOChaosDirector.Tests
{
    /// <summary>
    /// The loader's and the game's part, as the example plays them.
    /// </summary>
    internal static class Host
    {
        private static readonly Lazy<string> LoadLog = new Lazy<string>(() => Capture(() =>
        {
            GameObject manager = new GameObject("BepInEx_Manager");
            UnityEngine.Object.DontDestroyOnLoad(manager);
            manager.AddComponent<Plugin>();
        }));

        /// <summary>
        /// Adds Plugin to a GameObject once for the run; returns what it logged then.
        /// </summary>
        public static string Load() => LoadLog.Value;

        /// <summary>
        /// A new level in single player, with no active events and no key held.
        /// </summary>
        public static void NewLevel()
        {
            Load();
            Engine.LoadScene();
            PhotonNetwork.LeaveRoom();
            SemiFunc.runIsLevel = true;
            Input.SetKey(Plugin.PanelKey.Value, false);
            EventState.SetActive(new List<ChaosEvent>());
            new GameObject("PunManager").AddComponent<PunManager>();
        }

        public static string Capture(Action action)
        {
            TextWriter console = Console.Out;
            StringWriter output = new StringWriter();
            Console.SetOut(output);
            try
            {
                action();
            }
            finally
            {
                Console.SetOut(console);
            }
            return output.ToString();
        }

        public static List<ChaosEvent> Events(params string[] ids) =>
            ids.Select(id => EventTable.TryGetById(id, out ChaosEvent evt) ? evt : throw new ArgumentException(id)).ToList();

        public static void SetEvents(params string[] ids) => EventState.SetActive(Events(ids));

        public static List<string> ActiveIds() => EventState.Active.Select(e => e.Id).ToList();

        /// <summary>
        /// The roll's settings: the count bounds, the extra event's chance and the six tier weights.
        /// </summary>
        public static void Settings(int min, int baseMax, float veryGood = 0f, float good = 0f, float neutral = 0f, float bad = 0f, float reallyBad = 0f, float tooMuchBad = 0f, int absoluteMax = 20, float extraChance = 0f)
        {
            Plugin.MinActiveEvents.Value = min;
            Plugin.BaseMaxActiveEvents.Value = baseMax;
            Plugin.AbsoluteMaxActiveEvents.Value = absoluteMax;
            Plugin.ExtraEventChance.Value = extraChance;
            Plugin.WeightVeryGood.Value = veryGood;
            Plugin.WeightGood.Value = good;
            Plugin.WeightNeutral.Value = neutral;
            Plugin.WeightBad.Value = bad;
            Plugin.WeightReallyBad.Value = reallyBad;
            Plugin.WeightTooMuchBad.Value = tooMuchBad;
        }

        /// <summary>
        /// The level begins: a LevelGenerator and the frame that starts it.
        /// </summary>
        public static void StartLevel()
        {
            new GameObject("LevelGenerator").AddComponent<LevelGenerator>();
            Engine.Frame(0.1f);
        }

        public static PlayerAvatar Player(string steamID, bool isLocal = true)
        {
            GameObject player = new GameObject("Player");
            PlayerAvatar avatar = player.AddComponent<PlayerAvatar>();
            avatar.steamID = steamID;
            avatar.isLocal = isLocal;
            avatar.playerHealth = player.AddComponent<PlayerHealth>();
            avatar.playerHealth.health = 40;
            player.AddComponent<PlayerController>();
            return avatar;
        }

        public static Dictionary<string, int> Levels(PlayerAvatar avatar) =>
            PunManager.instance.upgradeLevels.TryGetValue(avatar.steamID, out Dictionary<string, int> levels) ? levels : new Dictionary<string, int>();

        public static PrefabRef Prefab(string path)
        {
            Resources.Register(path, new GameObject(path));
            return new PrefabRef { ResourcePath = path };
        }

        public static List<GameObject> Clones() =>
            UnityEngine.Object.FindObjectsOfType<GameObject>().Where(g => g.name.EndsWith("(Clone)")).ToList();

        /// <summary>
        /// Makes the local player's client the second player of the host's room.
        /// </summary>
        public static void JoinAsSecond(PlayerAvatar host, PlayerAvatar second)
        {
            PhotonNetwork.JoinRoom(PhotonNetwork.CurrentRoom.Name);
            host.isLocal = false;
            second.isLocal = true;
        }
    }
}
