/*
 * Holds ship data types and the runtime side of ships: the player's ship configuration with its
 * change events, managers for the active player ship and the encounter ship, and a component that
 * applies a configuration to a ship's name meshes and hidden renderers. ShipManager keeps one
 * ShipConfiguration per active ship type, and ShipAppearance compares against it to tell the
 * player's ship from others. Small utilities turn "#RRGGBB" strings into colors and build native
 * assets scene names from a scene name and a ship type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Onyx;
using UnityEngine;
using Game.GameData;

namespace Game.GameData
{
    public class ShipGameData : GameDataObject
    {
        public string ShipPrefab;
        public string Name;
        public string TypeName;
        // "#RRGGBB"
        public string ShipNameColor;

        public string GetShipName()
        {
            return Name;
        }

        public string GetShipTypeName()
        {
            return TypeName;
        }
    }

    [Serializable]
    public class ShipGameDataReference : DataReference
    {
        public ShipGameData Data
        {
            // Looks the ship up by ID on every access; when no ship has this ID the result is
            // null, and ShipNameColor and GetShipName then throw.
            get { return GameDataManager.GetGameDataObject<ShipGameData>(ID); }
        }

        public string ShipNameColor
        {
            get { return Data.ShipNameColor; }
        }

        public string GetShipName()
        {
            return Data.GetShipName();
        }
    }

    public class RandomEncounterGameData : GameDataObject
    {
        public ShipGameDataReference Ship = new ShipGameDataReference();
    }

    public class MapGameData : GameDataObject
    {
        public string SceneName;
        public bool IsSeaMap;
    }
}

namespace Game
{
    public enum ShipColorType
    {
        ShipName,
        Sails
    }

    public enum ShipSpawnAnchorType
    {
        None,
        Bow
    }

    public enum ShipSpawnType
    {
        Player,
        Encounter,
        Override,
        Always
    }

    public enum ShipMovementType
    {
        Stationary,
        Sailing
    }

    // A ship's data plus what the player may change, each change told through its event.
    public class ShipConfiguration
    {
        public readonly ShipGameData ShipData;
        public readonly OnyxEvent<string> OnShipNameChanged = new OnyxEvent<string>();
        public readonly OnyxEvent<ShipColorType, Color> OnColorChanged = new OnyxEvent<ShipColorType, Color>();
        public readonly OnyxEvent<bool> OnDisplayShipNameChanged = new OnyxEvent<bool>();

        private string m_shipName;
        private Color m_shipNameColor;
        private bool m_displayShipName = true;

        public ShipConfiguration(ShipGameData shipData)
        {
            ShipData = shipData;
            m_shipName = shipData.GetShipName();
            // The color string is parsed once, here; later changes to the data's string do not
            // reach this configuration.
            m_shipNameColor = ColorUtilities.Color(shipData.ShipNameColor);
        }

        public string ShipName
        {
            get { return m_shipName; }
            // This setter, like the two below, always raises its event, even when the value is
            // unchanged.
            set
            {
                m_shipName = value;
                OnShipNameChanged.Trigger(value);
            }
        }

        public Color ShipNameColor
        {
            get { return m_shipNameColor; }
            set
            {
                m_shipNameColor = value;
                OnColorChanged.Trigger(ShipColorType.ShipName, value);
            }
        }

        public bool DisplayShipName
        {
            get { return m_displayShipName; }
            set
            {
                m_displayShipName = value;
                OnDisplayShipNameChanged.Trigger(value);
            }
        }
    }

    public class ShipManager : SingletonBehavior<ShipManager>
    {
        public ShipGameData ActiveShipType;

        private ShipConfiguration m_activePlayerShip;

        // Kept, so the player's changes last until the ship type changes.
        public ShipConfiguration GetActivePlayerShip()
        {
            // Compared by reference. When ActiveShipType is a different object, a new
            // configuration built from the data replaces the old one and the player's changes are
            // lost; with ActiveShipType null, the constructor throws when it reads the name.
            if (m_activePlayerShip == null || m_activePlayerShip.ShipData != ActiveShipType)
            {
                m_activePlayerShip = new ShipConfiguration(ActiveShipType);
            }
            return m_activePlayerShip;
        }
    }

    public class RandomEncounterManager : SingletonBehavior<RandomEncounterManager>
    {
        public RandomEncounterGameData ActiveEncounter;

        // Null when the encounter names no ship.
        public ShipGameData GetEncounterShip()
        {
            // ActiveEncounter must be set before this call; Ship.Data looks the ship up by the
            // reference's ID on each call.
            return ActiveEncounter.Ship.Data;
        }
    }

    public class ShipAppearance : OnyxBehavior
    {
        public List<MeshRenderer> HideWhenBlocking = new List<MeshRenderer>();

        private ShipConfiguration m_config;
        private bool m_isBlocking;

        // The movement type is for the sailing code, not the looks.
        public void InitData(ShipConfiguration config, bool isBlocking, ShipMovementType sailingType)
        {
            // Only stores the values; GenerateRoutine does the work, so InitData must be called
            // first.
            m_config = config;
            m_isBlocking = isBlocking;
        }

        public IEnumerator GenerateRoutine()
        {
            // A reference comparison with the kept player configuration. GetActivePlayerShip can
            // replace that configuration here if ActiveShipType has changed, and then no existing
            // ship counts as the player's.
            bool isPlayerShip = m_config == ShipManager.Instance.GetActivePlayerShip();
            // Unity's GetComponentsInChildren includes this object itself and, by default, only
            // active children.
            foreach (var nameMesh in gameObject.GetComponentsInChildren<ShipNameMesh>())
            {
                nameMesh.SetShipConfiguration(m_config, m_config.ShipData, isPlayerShip);
            }
            if (m_isBlocking)
            {
                foreach (var meshRenderer in HideWhenBlocking)
                {
                    meshRenderer.enabled = false;
                }
            }
            // Does all of its work in the first step and ends, so a coroutine runner finishes it
            // within that step.
            yield break;
        }
    }

    public class MatchTransform : OnyxBehavior
    {
        public Transform DesiredTransform;

        private Vector3 m_offset;

        public void SetOffset(Vector3 offset)
        {
            m_offset = offset;
        }

        /// <summary>
        /// Runs the base update first, then each update places this object at DesiredTransform's
        /// position plus the offset, leaving rotation untouched.
        /// </summary>
        protected override void OnyxUpdate()
        {
            base.OnyxUpdate();
            transform.position = DesiredTransform.position + m_offset;
        }
    }

    public class AlphaControl : MonoBehaviour
    {
        public float Alpha = 1f;

        public void HideMesh(MeshRenderer meshRenderer)
        {
            meshRenderer.enabled = false;
        }

        public void ShowMesh(MeshRenderer meshRenderer)
        {
            meshRenderer.enabled = true;
        }
    }

    public static class ColorUtilities
    {
        public static UnityEngine.Color Color(string hex)
        {
            // Skips the first character, expected to be '#'. For example, "#FF8000" gives rgb
            // 0xFF8000, so r = 255/255 = 1, g = 128/255 ≈ 0.502 and b = 0, with alpha left at 1.
            int rgb = Convert.ToInt32(hex.Substring(1), 16);
            return new UnityEngine.Color((rgb >> 16 & 255) / 255f, (rgb >> 8 & 255) / 255f, (rgb & 255) / 255f);
        }
    }

    public static class LayerUtility
    {
        // The project's layer for moving objects that cast no shadow.
        public const int DynamicsNoShadowLayerIndex = 9;
    }

    public static class SceneUtility
    {
        // Each ship type brings its own native assets.
        public static string GetShipNativeAssetsAppend(GameObject spawnPoint, ShipGameData shipData)
        {
            // The spawn point is not used. For example, TypeName "Sloop" gives "_Sloop".
            return "_" + shipData.TypeName;
        }

        public static string GetNativeAssetsSceneName(string sceneName, string append)
        {
            // For example, scene "PortTown" with "_Sloop" gives "PortTown_NativeAssets_Sloop".
            return sceneName + "_NativeAssets" + append;
        }
    }

    public static class WorldMap
    {
        public static MapGameData GetMapDataBySceneName(string sceneName)
        {
            // Returns the first map whose SceneName matches exactly, or null when none does.
            return GameDataManager.GetGameDataObjects<MapGameData>().Find(map => map.SceneName == sceneName);
        }
    }

    public static class UIDebug
    {
        public enum Department
        {
            Design
        }

        public static void LogOnScreenWarning(string message, Department department, float seconds)
        {
            // The seconds argument is ignored; the message goes to the log prefixed with its
            // department, as in "Design: message".
            Debug.LogWarning(department + ": " + message);
        }
    }
}
