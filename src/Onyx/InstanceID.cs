/*
 * Maps Guids to InstanceID components in one static registry, so that a saved Guid can be turned
 * back into its GameObject. Each component takes a fresh Guid in Awake unless AssignGUID has
 * already given it one. Reassigning a Guid drops the old key first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Onyx
{
    /// <summary>
    /// Gives its GameObject a Guid that saves refer to; a new one on waking unless one is assigned.
    /// </summary>
    public class InstanceID : MonoBehaviour
    {
        private static readonly Dictionary<Guid, InstanceID> s_instances = new Dictionary<Guid, InstanceID>();
        private Guid m_guid;

        private void Awake()
        {
            if (m_guid == Guid.Empty)
            {
                AssignGUID(this, Guid.NewGuid());
            }
        }

        public static void AssignGUID(InstanceID id, Guid guid)
        {
            s_instances.Remove(id.m_guid);
            id.m_guid = guid;
            // A second component given the same Guid replaces the first in the registry; the first
            // keeps its Guid but can no longer be found by it.
            s_instances[guid] = id;
        }

        public static Guid GetObjectID(GameObject go)
        {
            InstanceID id = go.GetComponent<InstanceID>();
            return id != null ? id.m_guid : Guid.Empty;
        }

        public static GameObject GetObjectByID(Guid guid)
        {
            InstanceID id;
            s_instances.TryGetValue(guid, out id);
            return id != null ? id.gameObject : null;
        }
    }
}
