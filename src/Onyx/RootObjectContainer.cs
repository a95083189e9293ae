using System.Collections.Generic;
using UnityEngine;

namespace Onyx
{
    /// <summary>
    /// One root object per container type holds the objects the game makes at run time; the
    /// cross-scene one is kept across scene loads.
    /// </summary>
    public class RootObjectContainer : MonoBehaviour
    {
        public enum ContainerType
        {
            LocalScene,
            CrossScene
        }

        private static readonly Dictionary<ContainerType, RootObjectContainer> s_containers = new Dictionary<ContainerType, RootObjectContainer>();

        public static RootObjectContainer GetRootObjectContainer(ContainerType type)
        {
            RootObjectContainer container;
            // A local-scene root goes with its scene and is made again on the next use.
            if (!s_containers.TryGetValue(type, out container) || container == null)
            {
                container = new GameObject(type + " Root").AddComponent<RootObjectContainer>();
                if (type == ContainerType.CrossScene)
                {
                    DontDestroyOnLoad(container.gameObject);
                }
                s_containers[type] = container;
            }
            return container;
        }

        public void ParentGameObjectToRootContainer(GameObject go)
        {
            go.transform.parent = transform;
        }
    }
}
