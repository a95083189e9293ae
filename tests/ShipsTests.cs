/*
 * Tests the ship name plate, whose text is rendered into a texture through a generator prefab, and
 * the ship spawner, which loads a native assets scene, places the player ship by an anchor and
 * unloads that scene when destroyed. AddPrefabsAndManager registers the prefabs both tests need
 * and creates the ShipManager they go through.
 */
using System;
using System.Reflection;
using Game.GameData;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    public class ShipsTests
    {
        private static readonly ShipGameData s_seaWolf = GameDataManager.GetGameDataObject<ShipGameData>(new Guid("5a1f0c2e-0001-4000-8000-000000000001"));

        /// <summary>
        /// The ship prefab gets a Bow anchor 5 units along z from its root, which the spawn test
        /// relies on.
        /// </summary>
        private static ShipManager AddPrefabsAndManager()
        {
            var generatorPrefab = Resources.AddPrefab("Assets/Prefabs/Ships/ShipNameGenerator.prefab");
            var generator = generatorPrefab.AddComponent<ShipNameTextureGenerator>();
            generator.cam = generatorPrefab.AddComponent<Camera>();
            generator.textMeshPro = generatorPrefab.AddComponent<TextMeshPro>();
            var ship = Resources.AddPrefab(s_seaWolf.ShipPrefab);
            ship.AddComponent<ShipAppearance>();
            var bow = new GameObject("Bow");
            bow.transform.parent = ship.transform;
            bow.transform.localPosition = new Vector3(0f, 0f, 5f);
            bow.AddComponent<ShipSpawnAnchor>().AnchorType = ShipSpawnAnchorType.Bow;
            var manager = new GameObject("Ship Manager").AddComponent<ShipManager>();
            manager.ActiveShipType = s_seaWolf;
            return manager;
        }

        /// <summary>
        /// Returns the TextMeshPro of the generator stored in the private static field
        /// NameGenerator, so the label the plate was drawn with can be checked.
        /// </summary>
        private static TextMeshPro Label()
        {
            var field = typeof(ShipNameTextureGenerator).GetField("NameGenerator", BindingFlags.NonPublic | BindingFlags.Static);
            return ((ShipNameTextureGenerator)field.GetValue(null)).textMeshPro;
        }

        [Fact]
        public void PlayerPlateRendersNameIntoTextureAndHidesWhenNotDisplayed()
        {
            var manager = AddPrefabsAndManager();
            var plate = new GameObject("Plate");
            var renderer = plate.AddComponent<MeshRenderer>();
            plate.AddComponent<ShipNameMesh>();

            // Adding ShipNameMesh alone gives the renderer's material a created 1024-wide
            // RenderTexture holding the active ship type's name.
            var texture = (RenderTexture)renderer.material.mainTexture;
            Assert.Equal(1024, texture.width);
            Assert.True(texture.IsCreated());
            Assert.Equal("Sea Wolf", Label().text);
            Assert.Equal(0.7f, Label().alpha, 3);
            Assert.False(Label().gameObject.activeSelf);

            var player = manager.GetActivePlayerShip();
            // Renaming the player ship redraws the label, and DisplayShipName switches the plate's
            // renderer on and off.
            player.ShipName = "Storm Petrel";
            Assert.Equal("Storm Petrel", Label().text);
            player.DisplayShipName = false;
            Assert.False(renderer.enabled);
            player.DisplayShipName = true;
            Assert.True(renderer.enabled);

            UnityEngine.Object.Destroy(plate);
            UnityEngine.Object.Destroy(manager.gameObject);
        }

        [Fact]
        public void SpawnerLoadsNativeSceneSpawnsShipAtAnchorAndUnloads()
        {
            SceneManager.LoadScene("OpenSea");
            var manager = AddPrefabsAndManager();
            var point = new GameObject("Point");
            point.transform.position = new Vector3(0f, 0f, 10f);
            var spawner = new GameObject("Spawner").AddComponent<ShipSpawner>();
            // An entry without a spawn point is skipped and the next one still spawns.
            spawner.ShipSpawns.Add(new ShipSpawnPoint { SpawnType = ShipSpawnType.Player });
            spawner.ShipSpawns.Add(new ShipSpawnPoint { SpawnType = ShipSpawnType.Player, SpawnPoint = point.transform, AnchorType = ShipSpawnAnchorType.Bow });

            // One frame runs the spawner's Start and Update; by then the native scene is loaded
            // additively as the second scene.
            Time.Frame(0.1f);
            Assert.Equal(2, SceneManager.sceneCount);
            Assert.Equal("OpenSea_NativeAssets_Sloop", SceneManager.GetSceneAt(1).name);
            var ship = spawner.ShipSpawns[1].SpawnedShip;
            // The bow sits on the spawn point: point z 10 minus the bow's local z 5 gives the ship
            // a z of 5.
            Assert.Equal(5f, ship.transform.position.z);
            Assert.Same(spawner.transform, ship.transform.parent);

            // Destroying the spawner unloads the native scene, leaving one.
            UnityEngine.Object.Destroy(spawner.gameObject);
            Assert.Equal(1, SceneManager.sceneCount);
            UnityEngine.Object.Destroy(manager.gameObject);
        }
    }
}
