// Stand-in for the host game's own classes, written from the plug-in's callers: the fields it
// reads (by the names it reads them under) and the methods it patches, each with the plain
// behaviour the game gives it. The game's methods that the host part calls directly and the
// plug-in patches are kept from inlining, so Harmony's patch is always the one that runs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Photon.Pun;
using UnityEngine;
using UnityEngine.AI;
using Object = UnityEngine.Object;

public static class SemiFunc
{
    /// <summary>
    /// Host part: true while the run plays a level, false in a lobby or the shop.
    /// </summary>
    public static bool runIsLevel = true;

    private static int _runCurrency;

    public static bool IsMultiplayer() => PhotonNetwork.InRoom;
    public static bool IsMasterClient() => PhotonNetwork.IsMasterClient;
    public static bool IsMasterClientOrSingleplayer() => !IsMultiplayer() || IsMasterClient();
    public static bool RunIsLevel() => runIsLevel;
    public static int StatGetRunCurrency() => _runCurrency;
    public static void StatSetRunCurrency(int value) => _runCurrency = value;
    public static PlayerAvatar PlayerAvatarLocal() => Object.FindObjectsOfType<PlayerAvatar>().FirstOrDefault(p => p.isLocal);
    public static List<PlayerAvatar> PlayerGetAll() => Object.FindObjectsOfType<PlayerAvatar>().ToList();
}

public class PlayerAvatar : MonoBehaviour
{
    public string steamID;
    public bool isLocal;
    public bool deadSet;
    public PlayerHealth playerHealth;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void PlayerDeath()
    {
        deadSet = true;
        if (playerHealth != null) playerHealth.health = 0;
    }

    /// <summary>
    /// The game registers the ready player with its stats here; nothing in this stand-in reads that.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void AddToStatsManagerRPC()
    {
    }
}

public class PlayerHealth : MonoBehaviour
{
    public int maxHealth = 100;
    public int health = 100;

    public void Heal(int healAmount, bool effect) => health = Math.Min(health + healAmount, maxHealth);
}

public class PlayerController : MonoBehaviour
{
    private const float EnergyRegenPerSecond = 2f;

    public float EnergyStart = 40f;
    public float EnergyCurrent = 40f;
    public float MoveSpeed = 3f;
    public float SprintSpeed = 5f;
    public float playerOriginalMoveSpeed = 3f;
    public float playerOriginalSprintSpeed = 5f;

    private void Update() => EnergyCurrent = Mathf.Min(EnergyCurrent + EnergyRegenPerSecond * Time.deltaTime, EnergyStart);
}

public class PunManager : MonoBehaviour
{
    public static PunManager instance;

    /// <summary>
    /// Levels by steamID, then by the upgrade method's name.
    /// </summary>
    public readonly Dictionary<string, Dictionary<string, int>> upgradeLevels = new Dictionary<string, Dictionary<string, int>>();

    private void Awake() => instance = this;

    public void UpgradePlayerHealth(string _steamID, int value) => Upgrade(_steamID, value);
    public void UpgradePlayerEnergy(string _steamID, int value) => Upgrade(_steamID, value);
    public void UpgradePlayerExtraJump(string _steamID, int value) => Upgrade(_steamID, value);
    public void UpgradeMapPlayerCount(string _steamID, int value) => Upgrade(_steamID, value);
    public void UpgradePlayerTumbleLaunch(string _steamID, int value) => Upgrade(_steamID, value);
    public void UpgradePlayerTumbleClimb(string _steamID, int value) => Upgrade(_steamID, value);
    public void UpgradeDeathHeadBattery(string _steamID, int value) => Upgrade(_steamID, value);
    public void UpgradePlayerTumbleWings(string _steamID, int value) => Upgrade(_steamID, value);
    public void UpgradePlayerSprintSpeed(string _steamID, int value) => Upgrade(_steamID, value);
    public void UpgradePlayerCrouchRest(string _steamID, int value) => Upgrade(_steamID, value);
    public void UpgradePlayerGrabStrength(string _steamID, int value) => Upgrade(_steamID, value);
    public void UpgradePlayerThrowStrength(string _steamID, int value) => Upgrade(_steamID, value);
    public void UpgradePlayerGrabRange(string _steamID, int value) => Upgrade(_steamID, value);

    private void Upgrade(string steamID, int value, [CallerMemberName] string upgrade = null)
    {
        if (!upgradeLevels.TryGetValue(steamID, out Dictionary<string, int> levels))
            upgradeLevels[steamID] = levels = new Dictionary<string, int>();
        levels.TryGetValue(upgrade, out int level);
        levels[upgrade] = level + value;
    }
}

public class ShopManager : MonoBehaviour
{
    public static ShopManager instance;
    public List<Item> potentialItems = new List<Item>();

    private void Awake() => instance = this;
}

public class Item : ScriptableObject
{
    public PrefabRef prefab;
}

public class PrefabRef
{
    public string ResourcePath { get; set; }

    public GameObject Prefab => Resources.Load<GameObject>(ResourcePath);
}

public class EnemySetup : ScriptableObject
{
}

public class EnemyDirector : MonoBehaviour
{
    private static readonly System.Random Rng = new System.Random();

    public List<EnemySetup> enemiesDifficulty1 = new List<EnemySetup>();
    public List<EnemySetup> enemiesDifficulty2 = new List<EnemySetup>();
    public List<EnemySetup> enemiesDifficulty3 = new List<EnemySetup>();
    public List<EnemySetup> enemyList = new List<EnemySetup>();
    public int totalAmount;

    /// <summary>
    /// How many enemies the level takes from each difficulty pool.
    /// </summary>
    public int[] amountPerPool = { 1, 1, 1 };

    /// <summary>
    /// Picks the level's enemies at random from the pools.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void AmountSetup()
    {
        enemyList.Clear();
        List<EnemySetup>[] pools = { enemiesDifficulty1, enemiesDifficulty2, enemiesDifficulty3 };
        for (int i = 0; i < pools.Length; i++)
        {
            for (int n = 0; n < amountPerPool[i] && pools[i].Count > 0; n++)
            {
                enemyList.Add(pools[i][Rng.Next(pools[i].Count)]);
            }
        }
        totalAmount = enemyList.Count;
    }
}

public class EnemyHealth : MonoBehaviour
{
    public int health = 100;
    public int healthCurrent;

    private void Awake() => healthCurrent = health;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Hurt(int _damage, Vector3 _hurtDirection) => healthCurrent -= _damage;
}

public class EnemyNavMeshAgent : MonoBehaviour
{
    public NavMeshAgent Agent;

    private void Awake() => Agent = GetComponent<NavMeshAgent>();
}

public class HurtCollider : MonoBehaviour
{
    public int playerDamage = 10;

    private void Awake()
    {
    }
}

public class ValuableObject : MonoBehaviour
{
    /// <summary>
    /// The value the level's preset gives this valuable.
    /// </summary>
    public float valuePreset = 1000f;
    public bool dollarValueSet;
    public float dollarValueOriginal;
    public float dollarValueCurrent;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void DollarValueSetLogic()
    {
        if (dollarValueSet) return;
        dollarValueOriginal = dollarValueCurrent = valuePreset;
        dollarValueSet = true;
    }
}

public class PhysGrabObjectImpactDetector : MonoBehaviour
{
    public bool isValuable;
    public float fragilityMultiplier = 1f;

    private void Start()
    {
    }
}

public class RoundDirector : MonoBehaviour
{
    public int haulGoal;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void StartRoundLogic(int value) => haulGoal = value;

    private void Update()
    {
    }
}

public class LightManager : MonoBehaviour
{
    public bool lightsOn = true;
    public bool emissionsOn = true;

    private void Update()
    {
    }

    private IEnumerator TurnOffLights()
    {
        lightsOn = false;
        yield break;
    }

    private IEnumerator TurnOffEmissions()
    {
        emissionsOn = false;
        yield break;
    }
}

public class EnvironmentDirector : MonoBehaviour
{
    /// <summary>
    /// The level's own fog.
    /// </summary>
    public float FogStartDistance = 20f;
    public float FogEndDistance = 60f;
    public Color FogColor = new Color(0.1f, 0.1f, 0.15f);

    public float FogStartDistanceNew;
    public float FogEndDistanceNew;
    public Color FogColorNew;

    private void Update()
    {
        FogStartDistanceNew = FogStartDistance;
        FogEndDistanceNew = FogEndDistance;
        FogColorNew = FogColor;
    }
}

public class ChargingStation : MonoBehaviour
{
    /// <summary>
    /// The charge, in percent, that the run left the stations with.
    /// </summary>
    public static int runChargeTotal = 30;

    public int chargeTotal;
    public float chargeFloat;
    public float chargeScale;
    public int chargeSegmentCurrent;
    public int chargeSegments = 40;

    private void Start()
    {
        chargeTotal = runChargeTotal;
        chargeFloat = chargeTotal / 100f;
        chargeScale = chargeFloat;
        chargeSegmentCurrent = Mathf.RoundToInt(chargeSegments * chargeFloat);
    }
}

public class ExtractionPoint : MonoBehaviour
{
    public PrefabRef grenadeRef;
}

public class LevelGenerator : MonoBehaviour
{
    public bool Generated;

    private void Start() => Generated = true;
}
