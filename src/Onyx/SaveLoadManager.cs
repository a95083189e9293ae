using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Onyx
{
    public static class SaveLoadManager
    {
        private static readonly Dictionary<IPersistentData, int> s_loadedObjects = new Dictionary<IPersistentData, int>();

        /// <summary>
        /// Keeps each loaded object with the save version it was read from.
        /// </summary>
        public static void RegisterIPersistentDataObjectLoaded(IPersistentData obj, int version)
        {
            s_loadedObjects[obj] = version;
        }

        /// <summary>
        /// The version the object was loaded from, or 0 when it was never loaded.
        /// </summary>
        public static int GetLoadedVersion(IPersistentData obj)
        {
            int version;
            s_loadedObjects.TryGetValue(obj, out version);
            return version;
        }

        /// <summary>
        /// The persistent type whose static TypeID is the guid, or null.
        /// </summary>
        public static Type GetObjectTypeForIPersistentGuid(Guid guid)
        {
            return typeof(IPersistentData).Assembly.GetTypes().FirstOrDefault(type =>
                typeof(IPersistentData).IsAssignableFrom(type) &&
                type.GetField("TypeID", BindingFlags.Public | BindingFlags.Static) != null &&
                guid.Equals(type.GetField("TypeID", BindingFlags.Public | BindingFlags.Static).GetValue(null)));
        }
    }
}
