using System;
using System.Collections.Generic;

namespace Game.GameData
{
    public class DataObject
    {
        public Guid ID;

        public static bool IsNullOrEmpty(DataObject obj)
        {
            return obj == null || obj.ID == Guid.Empty;
        }
    }

    /// <summary>
    /// An object of the game's data file, with the components that give it its parts.
    /// </summary>
    public class GameDataObject : DataObject
    {
        public string DebugName;
        public List<GameDataComponent> Components = new List<GameDataComponent>();

        public T GetComponent<T>() where T : GameDataComponent
        {
            foreach (var component in Components)
            {
                if (component is T) return (T)component;
            }
            return null;
        }
    }

    /// <summary>
    /// Base of the parts a game data object is made of.
    /// </summary>
    public class GameDataComponent
    {
    }

    /// <summary>
    /// Points at a game data object by its ID; the typed references find it in the data.
    /// </summary>
    [Serializable]
    public class DataReference
    {
        public Guid ID;

        public bool IsNullOrEmpty()
        {
            return ID == Guid.Empty;
        }

        public static bool IsNullOrEmpty(DataReference reference)
        {
            return reference == null || reference.IsNullOrEmpty();
        }
    }
}

namespace Game
{
    // In Game, not Game.GameData: src/AfflictionData.cs names it without that using.
    public class CampEffectList : GameData.GameDataObject
    {
    }
}
