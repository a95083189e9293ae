using System;
using System.Collections.Generic;

namespace Onyx
{
    /// <summary>
    /// A plain object with a Guid, found by it until it is destroyed.
    /// </summary>
    public class OnyxObject
    {
        private static readonly Dictionary<Guid, OnyxObject> s_objects = new Dictionary<Guid, OnyxObject>();

        public Guid ID { get; private set; }

        public OnyxObject()
        {
            ID = Guid.NewGuid();
            s_objects[ID] = this;
        }

        public static OnyxObject FindObjectByID(Guid id)
        {
            OnyxObject found;
            s_objects.TryGetValue(id, out found);
            return found;
        }

        public virtual void Destroy()
        {
            s_objects.Remove(ID);
        }
    }
}
