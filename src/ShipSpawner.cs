/*
 * Places ship prefabs at configured spawn points. Each ShipSpawnPoint picks its ship from its
 * SpawnType (the active player ship, the current random encounter's ship, or a fixed override),
 * loads its prefab, aligns it so a chosen child anchor lands on the point, optionally makes it
 * follow another transform, and steps the ship's appearance generation as a coroutine. During
 * preactivation ShipSpawner builds a suffix from each point's ship data, loads the matching
 * native-assets scene additively on sea maps, then spawns each point in list order and parents the
 * ships under itself. That scene is unloaded when the spawner is destroyed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Onyx;
using UnityEngine.SceneManagement;
using Game.GameData;
using Game.AI;

namespace Game
{
    public class ShipSpawnAnchor : OnyxBehavior
    {
        /// <summary>
        /// Matched against a spawn point's AnchorType to find the child the ship is aligned by.
        /// </summary>
        public ShipSpawnAnchorType AnchorType;
    }

    [System.Serializable]
    public class ShipSpawnPoint
    {
        public Transform SpawnPoint;
        public Transform SpawnParentOverride;
        public ShipSpawnType SpawnType;
        public ShipGameDataReference OverrideSpawn;
        [Tooltip("If the ship spawning at this point would block visuals, it can be tagged as blocking and will automatically hide any meshes tagged to hide when blocking.")]
        public bool IsBlocking;
        public ShipSpawnAnchorType AnchorType;

        public ShipMovementType SailingType;

        /// <summary>
        /// Returns data only, so PreactivateRoutine can choose scene assets before anything is
        /// spawned; an unhandled spawn type throws.
        /// </summary>
        public ShipGameData GetShipDataToSpawn()
        {
            switch (SpawnType)
            {
                case ShipSpawnType.Player:
                    return ShipManager.Instance.ActiveShipType;
                case ShipSpawnType.Encounter:
                    return RandomEncounterManager.Instance.GetEncounterShip();
                case ShipSpawnType.Override:
                case ShipSpawnType.Always:
                    return OverrideSpawn.Data;
            }

            throw new System.NotImplementedException();
        }

        /// <summary>
        /// The player's existing configuration is returned as is; other types get a new
        /// ShipConfiguration, and an encounter with no ship logs a warning and returns null.
        /// </summary>
        public ShipConfiguration GetShipToSpawn()
        {
            switch (SpawnType)
            {
                case ShipSpawnType.Player:
                    return ShipManager.Instance.GetActivePlayerShip();
                case ShipSpawnType.Encounter:
                    var encounterShipData = RandomEncounterManager.Instance.GetEncounterShip();
                    if (!DataObject.IsNullOrEmpty(encounterShipData))
                    {
                        return new ShipConfiguration(encounterShipData);
                    }
                    UIDebug.LogOnScreenWarning("Random encounter '" + RandomEncounterManager.Instance.ActiveEncounter.DebugName + "' does not have a ship to spawn.", UIDebug.Department.Design, 10);
                    return null;
                case ShipSpawnType.Override:
                case ShipSpawnType.Always:
                    return new ShipConfiguration(OverrideSpawn.Data);
            }

            throw new System.NotImplementedException();
        }

        /// <summary>
        /// Set only after a prefab loads, so a failed attempt can run again; Reset also allows a
        /// new spawn.
        /// </summary>
        private bool m_spawned = false;

        public void Reset()
        {
            m_spawned = false;
        }

        /// <summary>
        /// Drains the coroutine in one call, discarding its yielded values, so all appearance
        /// generation finishes before the ship is returned.
        /// </summary>
        public GameObject SpawnShip(bool generateVisuals = true)
        {
            System.Collections.IEnumerator routine = SpawnShipRoutine(generateVisuals);
            while (routine.MoveNext()){ }
            return SpawnedShip;
        }
        
        public GameObject SpawnedShip;

        public IEnumerator SpawnShipRoutine(bool generateVisuals = true)
        {
            // A point that already spawned does nothing and keeps its previous SpawnedShip.
            if (m_spawned)
                yield break;

            ShipConfiguration ship = GetShipToSpawn();
            if (ship != null &&
                string.IsNullOrEmpty(ship.ShipData.ShipPrefab) == false)
            {
                SpawnedShip = ResourceManager.LoadAsset(ship.ShipData.ShipPrefab, AssetBundleHint.Ships) as GameObject;

                if (SpawnedShip != null)
                {
                    m_spawned = true;

                    // Rotation is applied before the anchor is read, so the offset reflects the
                    // ship's final orientation.
                    SpawnedShip.transform.rotation = SpawnPoint.rotation;

                    Vector3 offset = Vector3.zero;
                    if (AnchorType != ShipSpawnAnchorType.None)
                    {
                        var anchorList = SpawnedShip.GetComponentsInChildren<ShipSpawnAnchor>();
                        for (int i = 0; i < anchorList.Length; i++)
                        {
                            if (anchorList[i].AnchorType == AnchorType)
                            {
                                // Offset from anchor to root, so adding it to the spawn point puts
                                // the anchor on the point. Example: root at (0,0,0), anchor at
                                // (0,0,5) gives (0,0,-5); with no matching anchor the offset stays
                                // zero.
                                offset = SpawnedShip.transform.position - anchorList[i].transform.position;
                                break;
                            }
                        }

                    }

                    SpawnedShip.transform.position = SpawnPoint.transform.position + offset;

                    if(SpawnParentOverride != null)
                    {
                        var matchTransformComponent = SpawnedShip.GetComponent<MatchTransform>();
                        if( matchTransformComponent == null)
                        {
                            matchTransformComponent = SpawnedShip.AddComponent<MatchTransform>();
                        }
                        // The same offset is passed on for the ship while it follows the override
                        // transform.
                        matchTransformComponent.DesiredTransform = SpawnParentOverride;
                        matchTransformComponent.SetOffset(offset);
                    }

                    ShipAppearance appearanceComponent = SpawnedShip.GetComponent<ShipAppearance>();
                    if (appearanceComponent != null)
                    {
                        // With generateVisuals false the prefab is placed, but InitData and
                        // GenerateRoutine are not run.
                        if (generateVisuals)
                        {
                            appearanceComponent.InitData(ship, IsBlocking, SailingType);
                            IEnumerator routine = appearanceComponent.GenerateRoutine();
                            while (routine.MoveNext())
                            {
                                // Forwarding Current lets the outer coroutine wait on whatever the
                                // generation yields.
                                yield return routine.Current;
                            }
                        }
                    }
                }
            }
        }
    }

    

    

    public class ShipSpawner : OnyxBehavior
    {
        public List<ShipSpawnPoint> ShipSpawns = new List<ShipSpawnPoint>();

        string m_nativeAssetsSceneName = string.Empty;

        protected override IEnumerator PreactivateRoutine()
        {
            // Appended to once per point with both a spawn point and ship data, in list order, to
            // choose the native-assets scene.
            string navTag = string.Empty;
            for (int i = 0; i < ShipSpawns.Count; ++i)
            {
                if (ShipSpawns[i].SpawnPoint == null)
                    continue;

                var pointData = ShipSpawns[i].GetShipDataToSpawn();
                if (!DataObject.IsNullOrEmpty(pointData))
                {
                    navTag += SceneUtility.GetShipNativeAssetsAppend(ShipSpawns[i].SpawnPoint.gameObject, pointData);
                }
            }

            var scene = gameObject.scene;
            var objectMap = WorldMap.GetMapDataBySceneName(scene.name);
            // Only sea maps load the additive scene; the one-frame yield lets the additive load
            // complete before any ship is spawned.
            if (objectMap.IsSeaMap)
            {
                m_nativeAssetsSceneName = SceneUtility.GetNativeAssetsSceneName(scene.name, navTag);
                SceneManager.LoadScene(m_nativeAssetsSceneName, LoadSceneMode.Additive);
                yield return null;
            }

            var spawnRoutine = SpawnShipsRoutine();
            while (spawnRoutine.MoveNext())
            {
                yield return spawnRoutine.Current;
            }
        }

        protected override void OnyxDestroy()
        {
            // Set only on sea maps, so only a scene that was loaded gets unloaded.
            if(!string.IsNullOrEmpty(m_nativeAssetsSceneName))
            {
                SceneManager.UnloadSceneAsync(m_nativeAssetsSceneName);
            }
            base.OnyxDestroy();
        }

        public IEnumerator SpawnShipsRoutine()
        {
            for (int i = 0; i < ShipSpawns.Count; i++)
            {
                // Entries without a spawn point are skipped, as in PreactivateRoutine.
                if (ShipSpawns[i].SpawnPoint == null)
                    continue;

                IEnumerator routine = ShipSpawns[i].SpawnShipRoutine(true);
                while (routine.MoveNext())
                {
                    yield return routine.Current;
                }

                // Unity's null check also skips a ship that has been destroyed; a point spawned
                // earlier still has its old ship reparented.
                if (ShipSpawns[i].SpawnedShip)
                {
                    ShipSpawns[i].SpawnedShip.transform.parent = this.gameObject.transform;
                }
            }
        }
    }
}
