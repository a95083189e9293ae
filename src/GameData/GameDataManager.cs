/*
 * Loads every JSON file in the GameData folder beside the program into one shared list, once, on
 * the first lookup, and then answers lookups by type and by ID from that list. Files are read in
 * path order, so objects keep a fixed order from run to run, which lookups that take the first
 * match rely on.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace Game.GameData
{
    /// <summary>
    /// Reads the game's data files beside the program on first use; each object names its type
    /// in "$type".
    /// </summary>
    public static class GameDataManager
    {
        private static List<GameDataObject> s_objects;

        private static List<GameDataObject> Objects
        {
            get
            {
                if (s_objects == null)
                {
                    var settings = new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Auto };
                    // TypeNameHandling.Auto lets each entry's "$type" pick its concrete subclass.
                    // A missing folder or bad JSON throws here before s_objects is assigned, so
                    // the next access tries the load again.
                    s_objects = Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "GameData"), "*.json")
                        .OrderBy(path => path)
                        .SelectMany(path => JsonConvert.DeserializeObject<List<GameDataObject>>(File.ReadAllText(path), settings))
                        .ToList();
                }
                return s_objects;
            }
        }

        public static T GetGameDataObject<T>(Guid id) where T : GameDataObject
        {
            // A linear scan that returns null when no object of type T has that ID.
            return Objects.OfType<T>().FirstOrDefault(obj => obj.ID == id);
        }

        public static List<T> GetGameDataObjects<T>() where T : GameDataObject
        {
            return Objects.OfType<T>().ToList();
        }
    }
}
