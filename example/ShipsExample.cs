/*
 * Sets up blank ship prefabs and persistent ship managers, then exercises ship name plates and
 * ship spawning. Plate makes a bare plate, and Print reads the plate's render texture and the
 * shared ShipNameTextureGenerator's label, which it reaches through reflection. Each change to the
 * player's ship configuration is followed by a printout. The spawning part loads a map, picks an
 * encounter, builds a ShipSpawner from spawn points, and prints where each ship landed. AddPrefabs
 * must run before anything asks Resources for the generator or ship prefabs.
 */
using System;
using System.Linq;
using System.Reflection;
using Game;
using Game.GameData;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

namespace Example
{
    public static class ShipsExample
    {
        public static void Run()
        {
            Program.Title("Ship name plates (ShipNameMesh, ShipNameTextureGenerator)");
            AddPrefabs();
            // Data uses Find by DebugName, which yields null when no record matches, so the game
            // data must hold these names.
            var seaWolf = Data<ShipGameData>("Ship_SeaWolf");
            var brig = Data<ShipGameData>("Ship_Brigantine");
            var managers = new GameObject("Ship Managers");
            // DontDestroyOnLoad keeps the managers through the later LoadScene calls, and with
            // them the active ship type and encounter.
            Object.DontDestroyOnLoad(managers);
            managers.AddComponent<ShipManager>().ActiveShipType = seaWolf;
            var encounters = managers.AddComponent<RandomEncounterManager>();

            var playerPlate = Plate();
            Print("player plate, given nothing", playerPlate);
            // No refresh call follows the property changes below, so each printout shows whether
            // the plate picks up the change by itself.
            var player = ShipManager.Instance.GetActivePlayerShip();
            player.ShipName = "Storm Petrel";
            Print("renamed Storm Petrel", playerPlate);
            player.ShipNameColor = new Color(0f, 0f, 0f);
            Print("recoloured black", playerPlate);
            player.DisplayShipName = false;
            Print("DisplayShipName false", playerPlate);
            player.DisplayShipName = true;
            Print("DisplayShipName true", playerPlate);
            var brigPlate = Plate();
            var brigConfig = new ShipConfiguration(brig);
            // DisplayShipName is turned off only after the configuration has been handed to the
            // plate.
            brigPlate.SetShipConfiguration(brigConfig, brig, false);
            brigConfig.DisplayShipName = false;
            Print("brigantine, DisplayShipName false", brigPlate);
            var dataPlate = Plate();
            // Passing null for the configuration leaves the plate with the ship data alone.
            dataPlate.SetShipConfiguration(null, brig, false);
            Print("wrong input, data whose name equals its type: not rendered, the label keeps the last name", dataPlate);
            GameState.Option.MultiSamples = 4;
            // The MultiSamples option is read back as the plate render texture's antiAliasing.
            Console.WriteLine("multisamples 4: antiAliasing " + ((RenderTexture)playerPlate.GetComponent<MeshRenderer>().material.mainTexture).antiAliasing);
            GameState.Option.MultiSamples = 1;
            // A language change brings a new font material, without the overlay until a render.
            var label = Generator().textMeshPro;
            // A fresh material replaces the label's font material, so the printed _FaceTex starts
            // from a material with no overlay.
            label.fontMaterial = new Material();
            StringTableManager.CurrentLanguage = Language.French;
            player.ShipName = "Sea Wolf";
            Console.WriteLine("French, renamed Sea Wolf: overlay '" + label.fontMaterial.GetTexture("_FaceTex") + "'");
            StringTableManager.CurrentLanguage = Language.English;

            Program.Title("Ship spawning (ShipSpawner, ShipSpawnPoint)");
            SceneManager.LoadScene("OpenSea");
            encounters.ActiveEncounter = Data<RandomEncounterGameData>("Encounter_PirateBrig");
            var dock = new GameObject("Dock");
            dock.transform.position = new Vector3(30f, 0f, 0f);
            // The four points cover each spawn type: the player's ship anchored at its bow, the
            // encounter's ship, an override Brigantine parented to the dock, and an always-spawned
            // Sea Wolf 20 units back.
            var spawner = Spawner(Point(ShipSpawnType.Player, 0f, ShipSpawnAnchorType.Bow),
                Point(ShipSpawnType.Encounter, 40f, ShipSpawnAnchorType.None),
                Point(ShipSpawnType.Override, 0f, ShipSpawnAnchorType.Bow, brig, dock.transform),
                Point(ShipSpawnType.Always, -20f, ShipSpawnAnchorType.None, seaWolf));
            foreach (var point in spawner.ShipSpawns)
            {
                var ship = point.SpawnedShip;
                // The plate render is applied by hand, so the shared generator's label holds this
                // ship's name when it is printed.
                ship.GetComponentsInChildren<ShipNameMesh>()[0].ApplyNamePlateRenderTexture();
                Console.WriteLine(point.SpawnType + " point " + point.SpawnPoint.position + " " + point.AnchorType + ": " + ship.name + " at " + ship.transform.position
                    + " under " + ship.transform.parent.name + ", plate '" + Generator().textMeshPro.text + "', sails " + (ship.GetComponent<ShipAppearance>().HideWhenBlocking[0].enabled ? "shown" : "hidden"));
            }
            // Moving the dock and running one frame shows whether the override ship, spawned under
            // the dock, follows its parent.
            dock.transform.position = new Vector3(30f, 0f, 10f);
            Time.Frame(0.1f);
            Console.WriteLine("dock moved: override ship at " + spawner.ShipSpawns[2].SpawnedShip.transform.position);
            var first = spawner.ShipSpawns[0];
            var ship0 = first.SpawnedShip;
            // SpawnShip is called again on a point that has already spawned, then again after
            // Reset, to see whether a point keeps its ship until it is reset.
            Console.WriteLine("player point again: same ship " + (first.SpawnShip() == ship0));
            first.Reset();
            Console.WriteLine("after Reset: same ship " + (first.SpawnShip() == ship0));
            Object.Destroy(spawner.gameObject);
            PrintScenes("spawner destroyed");

            SceneManager.LoadScene("PortTown");
            encounters.ActiveEncounter = Data<RandomEncounterGameData>("Encounter_DriftingWreck");
            spawner = Spawner(Point(ShipSpawnType.Encounter, 0f, ShipSpawnAnchorType.None));
            // The test on SpawnedShip uses Unity's implicit bool, which is false for null and for
            // destroyed objects.
            Console.WriteLine("wrong input, encounter with no ship: spawned " + (spawner.ShipSpawns[0].SpawnedShip ? "a ship" : "nothing"));
            SceneManager.LoadScene("Example");
            Object.Destroy(managers);
        }

        // The prefabs the editor would hold; art is blank.
        private static void AddPrefabs()
        {
            var generatorPrefab = Resources.AddPrefab("Assets/Prefabs/Ships/ShipNameGenerator.prefab");
            // The generator prefab carries its own Camera and TextMeshPro label, both wired to the
            // generator's fields, plus a blank 64 by 64 overlay texture.
            var generator = generatorPrefab.AddComponent<ShipNameTextureGenerator>();
            generator.cam = generatorPrefab.AddComponent<Camera>();
            generator.textMeshPro = generatorPrefab.AddComponent<TextMeshPro>();
            generator.DistressTextureOverlay = new Texture2D(64, 64) { name = "distress texture" };
            // Both ship prefabs share one layout: a bow anchor 5 units forward, a name plate 4
            // units back, and a sails renderer at the origin listed in HideWhenBlocking, which the
            // spawning printout reads.
            foreach (string type in new[] { "Sloop", "Brigantine" })
            {
                var ship = Resources.AddPrefab("Assets/Prefabs/Ships/" + type + ".prefab");
                var appearance = ship.AddComponent<ShipAppearance>();
                Child(ship, "Bow", 5f).AddComponent<ShipSpawnAnchor>().AnchorType = ShipSpawnAnchorType.Bow;
                var plate = Child(ship, "Name plate", -4f);
                plate.AddComponent<MeshRenderer>();
                plate.AddComponent<ShipNameMesh>();
                appearance.HideWhenBlocking.Add(Child(ship, "Sails", 0f).AddComponent<MeshRenderer>());
            }
        }

        private static GameObject Child(GameObject parent, string name, float z)
        {
            var child = new GameObject(name);
            child.transform.parent = parent.transform;
            child.transform.localPosition = new Vector3(0f, 0f, z);
            return child;
        }

        private static ShipSpawnPoint Point(ShipSpawnType type, float z, ShipSpawnAnchorType anchor, ShipGameData ship = null, Transform parent = null)
        {
            var point = new GameObject(type + " point");
            // A point with a parent override sits at the parent's position, so the override point
            // starts on the dock at (30, 0, 0). Any other point lies on the z axis at the given
            // offset.
            point.transform.position = parent == null ? new Vector3(0f, 0f, z) : parent.position;
            return new ShipSpawnPoint
            {
                SpawnType = type, SpawnPoint = point.transform, AnchorType = anchor, SpawnParentOverride = parent,
                OverrideSpawn = ship == null ? null : new ShipGameDataReference { ID = ship.ID }, IsBlocking = type == ShipSpawnType.Encounter
            };
        }

        private static ShipSpawner Spawner(params ShipSpawnPoint[] points)
        {
            var spawner = new GameObject("Ship Spawner").AddComponent<ShipSpawner>();
            spawner.ShipSpawns.AddRange(points);
            // One frame runs before returning, and callers then read each point's SpawnedShip
            // without running another frame.
            Time.Frame(0.1f);
            PrintScenes("map " + spawner.gameObject.scene.name + ", first frame");
            return spawner;
        }

        private static ShipNameMesh Plate()
        {
            var go = new GameObject("Name plate");
            go.AddComponent<MeshRenderer>();
            return go.AddComponent<ShipNameMesh>();
        }

        private static T Data<T>(string debugName) where T : GameDataObject
        {
            return GameDataManager.GetGameDataObjects<T>().Find(data => data.DebugName == debugName);
        }

        // The host peeks at the game's private shared generator.
        private static ShipNameTextureGenerator Generator()
        {
            // The field is static, so GetValue takes null. GetField returns null when no such
            // field exists, and GetValue would then throw.
            return (ShipNameTextureGenerator)typeof(ShipNameTextureGenerator).GetField("NameGenerator", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        }

        private static void Print(string what, ShipNameMesh plate)
        {
            var renderer = plate.GetComponent<MeshRenderer>();
            // The cast throws unless the plate's main texture is a RenderTexture. IsCreated tells
            // whether its GPU resource exists yet.
            var texture = (RenderTexture)renderer.material.mainTexture;
            var label = Generator().textMeshPro;
            Console.WriteLine(what + ": texture " + texture.width + "x" + texture.height + (texture.IsCreated() ? " created" : "") + ", label '" + label.text
                + "' " + label.color + ", plate " + (renderer.enabled ? "shown" : "hidden") + ", generator " + (label.gameObject.activeSelf ? "on" : "off"));
        }

        private static void PrintScenes(string when)
        {
            // Lists every loaded scene by index, from 0 to sceneCount minus 1.
            Console.WriteLine(when + ": loaded scenes " + string.Join(", ", Enumerable.Range(0, SceneManager.sceneCount).Select(i => SceneManager.GetSceneAt(i).name)));
        }
    }
}
