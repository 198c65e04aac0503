// The host part: plays the BepInEx loader that loads the plug-in and the game that drives it
// through one level, on the stand-ins in stubs/, and prints what came of it.
// `dotnet run --project example` plays single player; `-- multiplayer` plays the host of a
// two-player room, then the level start once more as the second player.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Photon.Pun;
using REPOChaosDirector;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

// True only when some argument equals "multiplayer" exactly, as `-- multiplayer` passes it; the
// check is a LINQ Contains over the argument array.
bool multiplayer = args.Contains("multiplayer");

// The loader: the plug-in on a GameObject of its own; Awake binds the settings, creates the panel
// and applies the patches.
GameObject manager = new GameObject("BepInEx_Manager");
// Marks the manager persistent, so Engine.LoadScene would remove every other object but keep this
// one and the plug-in attached to it.
UnityEngine.Object.DontDestroyOnLoad(manager);
// AddComponent runs the plug-in's Awake before it returns, so whatever Awake binds or creates,
// Plugin.PanelKey included, exists before any game object below; its Start waits for the first
// Engine.Frame.
manager.AddComponent<Plugin>();

// The game: the run, its players and their managers.
if (multiplayer)
{
    // Made before any avatar or level, so SemiFunc.IsMultiplayer and IsMasterClient are both true
    // from the first level start on.
    PhotonNetwork.CreateRoom("chaos");
}
// The steam IDs are the keys of PunManager.upgradeLevels, which Levels reads back for each avatar.
PlayerAvatar local = Avatar("76561190000000001", true);
PlayerAvatar second = multiplayer ? Avatar("76561190000000002", false) : null;
// Its Awake sets PunManager.instance at once; Levels reads that static and would throw without
// this object.
new GameObject("PunManager").AddComponent<PunManager>();
ShopManager shop = new GameObject("ShopManager").AddComponent<ShopManager>();
foreach (string item in new[] { "Item Health Pack Small", "Item Drone Battery", "Item Cart Small" })
{
    // Each item's prefab is registered under "Items/" plus its name, so PrefabRef.Prefab and
    // PhotonNetwork.Instantiate find it by that path.
    shop.potentialItems.Add(new Item { name = item, prefab = Prefab("Items/" + item) });
}
// Registered but kept out of the shop's list, so only a lookup by its full path reaches it.
Prefab("Items/Item Vehicle Semiscooter Small");
SemiFunc.StatSetRunCurrency(20);
int currencyBefore = SemiFunc.StatGetRunCurrency();

// The level starts: LevelGenerator.Start rolls the events on the first frame.
new GameObject("LevelGenerator").AddComponent<LevelGenerator>();
// This frame runs Start on every component added so far, the plug-in's and the LevelGenerator's
// included, then Update and OnGUI; health is read straight after it.
Engine.Frame(0.1f);
int healthAtStart = local.playerHealth.health;

// The level's objects.
EnemyDirector director = new GameObject("EnemyDirector").AddComponent<EnemyDirector>();
director.enemiesDifficulty1.AddRange(Setups("Enemy - Gnome", "Enemy - Duck", "Enemy - Animal", "Enemy - Tick", "Enemy - Hidden", "Enemy Group - 6 Bangs", "Enemy Group - 10 Gnomes"));
director.enemiesDifficulty2.AddRange(Setups("Enemy - Bowtie", "Enemy - Head Grabber", "Enemy - Elsa", "Enemy - Birthday Boy", "Enemy - Hunter"));
director.enemiesDifficulty3.AddRange(Setups("Enemy - Robe", "Enemy - Shadow", "Enemy - Tricycle", "Enemy - Runner"));
// Called directly: unpatched, it takes amountPerPool {1, 1, 1}, one setup at random from each
// pool, so enemyList gets three entries and totalAmount is 3.
director.AmountSetup();
// These objects get Awake now but Start and Update only on later frames; ChargingStation.Start,
// for one, copies runChargeTotal 30, giving RoundToInt(40 × 0.3) = 12 of 40 segments.
LightManager lights = new GameObject("LightManager").AddComponent<LightManager>();
EnvironmentDirector environment = new GameObject("EnvironmentDirector").AddComponent<EnvironmentDirector>();
ChargingStation station = new GameObject("ChargingStation").AddComponent<ChargingStation>();
RoundDirector round = new GameObject("RoundDirector").AddComponent<RoundDirector>();
// Called before any frame; unpatched, it only stores 1000, the number printed before the arrow of
// the haul goal line.
round.StartRoundLogic(1000);
// Each grenade instance is named "Item Grenade Explosive(Clone)", which is what the grenade count
// matches on.
new GameObject("Extraction Point").AddComponent<ExtractionPoint>().grenadeRef = Prefab("Items/Item Grenade Explosive");
List<ValuableObject> valuables = new List<ValuableObject>();
List<PhysGrabObjectImpactDetector> detectors = new List<PhysGrabObjectImpactDetector>();
for (int i = 0; i < 3; i++)
{
    GameObject valuable = new GameObject("Valuable " + i);
    valuables.Add(valuable.AddComponent<ValuableObject>());
    // Presets 500, 1000 and 1500; DollarValueSetLogic copies the preset into original and current
    // once, and dollarValueSet makes later calls do nothing.
    valuables[i].valuePreset = 500f * (i + 1);
    valuables[i].DollarValueSetLogic();
    detectors.Add(valuable.AddComponent<PhysGrabObjectImpactDetector>());
    // Set after AddComponent, so the detector's Awake sees false; only its Start or later code
    // sees true.
    detectors[i].isValuable = true;
}
List<GameObject> enemies = new List<GameObject>();
for (int i = 0; i < 3; i++)
{
    GameObject enemy = new GameObject("Enemy " + i);
    enemy.AddComponent<EnemyHealth>();
    enemy.AddComponent<NavMeshAgent>();
    // Must come after NavMeshAgent: EnemyNavMeshAgent.Awake runs inside AddComponent and looks the
    // agent up then, so the reverse order would leave Agent null.
    enemy.AddComponent<EnemyNavMeshAgent>();
    enemy.AddComponent<HurtCollider>();
    enemies.Add(enemy);
}

// The level is played: a hit on an enemy, ten minutes of frames with the panel key held in the
// last one, then the local player's death.
enemies[0].GetComponent<EnemyHealth>().Hurt(10, new Vector3(0f, 0f, 1f));
// Hurt is called directly before this; unpatched, Enemy 0's healthCurrent drops from 100 to 90
// while health stays 100.
PlayerController controller = local.GetComponent<PlayerController>();
// Unpatched, Update adds 2 energy per second, 0.2 per 0.1 s frame: 2.00 after ten frames and the
// cap of EnergyStart 40 after 200.
controller.EnergyCurrent = 0f;
string bannerTitle = null;
Color bannerColor = default;
// 6000 frames of 0.1 s make 600 s of game time.
for (int frame = 1; frame <= 6000; frame++)
{
    if (frame == 6000)
    {
        // Held from the last frame only and never let go, so GetKey is true only in that frame's
        // Update and OnGUI.
        Input.SetKey(Plugin.PanelKey.Value, true);
    }
    Engine.Frame(0.1f);
    // GUI.Clear runs at the start of every frame, so this keeps only a label drawn in the loop's
    // first frame, or null when none was drawn.
    if (frame == 1)
    {
        bannerTitle = GUI.lastLabelText;
        bannerColor = GUI.lastLabelColor;
    }
    if (frame == 10)
    {
        Console.WriteLine($"Energy after 1 s of frames, from 0: {controller.EnergyCurrent:0.00} of {controller.EnergyStart}");
    }
}
// Read before the death, so it shows only what the frames did to the avatar's starting 40.
int healthAfterFrames = local.playerHealth.health;
// Called directly; unpatched, it sets deadSet and health 0.
local.PlayerDeath();

Console.WriteLine($"Panel: {PanelText()}");
Console.WriteLine($"Banner: {(bannerTitle == null ? "nothing drawn" : $"{bannerTitle} in {bannerColor}")}");
Console.WriteLine($"Run currency: {currencyBefore} -> {SemiFunc.StatGetRunCurrency()}");
Console.WriteLine($"Upgrade levels of {local.steamID}: {Levels(local)}");
Console.WriteLine($"Health: {healthAtStart} after the level start, {healthAfterFrames} after the frames, {local.playerHealth.health} after the death ({(local.deadSet ? "dead" : "alive")})");
// Matches the "(Clone)" suffix the stub's Instantiate gives copies, so the registered prefabs
// themselves are left out.
List<GameObject> spawned = Clones();
Console.WriteLine($"Spawned near the player: {string.Join(", ", spawned.Where(g => !g.name.Contains("Grenade")).Select(g => g.name + " at " + g.transform.position))}");
Console.WriteLine($"Grenades spawned: {spawned.Count(g => g.name.Contains("Grenade"))}");
Console.WriteLine($"Enemies: {string.Join(", ", director.enemyList.Select(e => e.name))}; totalAmount {director.totalAmount}");
foreach (GameObject enemy in enemies)
{
    Console.WriteLine($"{enemy.name}: health {enemy.GetComponent<EnemyHealth>().health} (now {enemy.GetComponent<EnemyHealth>().healthCurrent}), speed {enemy.GetComponent<NavMeshAgent>().speed:0.00}, acceleration {enemy.GetComponent<NavMeshAgent>().acceleration:0.00}, playerDamage {enemy.GetComponent<HurtCollider>().playerDamage}");
}
for (int i = 0; i < valuables.Count; i++)
{
    // "0.##" drops trailing zeros: 500 prints as 500, 500.5 as 500.5.
    Console.WriteLine($"Valuable {i}: value {valuables[i].dollarValueCurrent:0.##} (original {valuables[i].dollarValueOriginal:0.##}), fragility {detectors[i].fragilityMultiplier:0.###}");
}
Console.WriteLine($"Haul goal: 1000 -> {round.haulGoal}");
Console.WriteLine($"Move speed {controller.MoveSpeed:0.00}, sprint speed {controller.SprintSpeed:0.00}, energy {controller.EnergyCurrent:0.00} after the frames");
Console.WriteLine($"Lights {(lights.lightsOn ? "on" : "off")}, emissions {(lights.emissionsOn ? "on" : "off")}");
Console.WriteLine($"Fog: start {environment.FogStartDistanceNew}, end {environment.FogEndDistanceNew}, colour {environment.FogColorNew}");
Console.WriteLine($"Charging station: {station.chargeTotal}%, {station.chargeSegmentCurrent}/{station.chargeSegments} segments");

if (multiplayer)
{
    // The second player: joins the room, its avatar the local one, and its level starts.
    PhotonNetwork.JoinRoom("chaos");
    // JoinRoom has just cleared IsMasterClient; swapping isLocal makes SemiFunc.PlayerAvatarLocal,
    // which picks the first avatar with isLocal set, return the second avatar.
    local.isLocal = false;
    second.isLocal = true;
    // The first LevelGenerator is still live but already started, so only this one gets Start on
    // the next frame.
    new GameObject("LevelGenerator").AddComponent<LevelGenerator>();
    Engine.Frame(0.1f);
    Engine.Frame(0.1f);
    Console.WriteLine($"Second player's events, as read from the room: {PanelText()}");
    Console.WriteLine($"Upgrade levels of {second.steamID}: {Levels(second)}");
    // Except compares references, so only objects cloned after the first Clones call are listed.
    Console.WriteLine($"Spawned near the second player: {string.Join(", ", Clones().Except(spawned).Select(g => g.name))}");
}

static PlayerAvatar Avatar(string steamID, bool isLocal)
{
    GameObject player = new GameObject("Player " + steamID);
    PlayerAvatar avatar = player.AddComponent<PlayerAvatar>();
    avatar.steamID = steamID;
    avatar.isLocal = isLocal;
    avatar.playerHealth = player.AddComponent<PlayerHealth>();
    // 40 under maxHealth 100 leaves room for PlayerHealth.Heal, which caps at maxHealth: a heal of
    // 80 gives 100, not 120.
    avatar.playerHealth.health = 40;
    player.AddComponent<PlayerController>();
    return avatar;
}

static PrefabRef Prefab(string path)
{
    // Registers a new, live GameObject named after the last path segment ("Items/Item Cart Small"
    // gives "Item Cart Small"); registering the same path again replaces the entry.
    Resources.Register(path, new GameObject(path.Substring(path.LastIndexOf('/') + 1)));
    return new PrefabRef { ResourcePath = path };
}

static List<GameObject> Clones() => UnityEngine.Object.FindObjectsOfType<GameObject>().Where(g => g.name.EndsWith("(Clone)")).ToList();

static IEnumerable<EnemySetup> Setups(params string[] names) => names.Select(n => new EnemySetup { name = n });

// "+0;-0" signs each level: 2 prints "+2", -1 prints "-1", and 0 falls in the first section and
// prints "+0"; an avatar with no entry prints "none".
static string Levels(PlayerAvatar avatar) =>
    PunManager.instance.upgradeLevels.TryGetValue(avatar.steamID, out Dictionary<string, int> levels)
        ? string.Join(", ", levels.Select(l => $"{l.Key} {l.Value:+0;-0}"))
        : "none";

static string PanelText()
{
    // First throws when no active Text is named "Text"; the lazy "<.*?>" strips each rich-text tag
    // on its own, so "<b>A</b>" gives "A".
    Text text = UnityEngine.Object.FindObjectsOfType<Text>().First(t => t.gameObject.name == "Text");
    return Regex.Replace(text.text, "<.*?>", "").Replace("\n", " | ");
}
