using UnityEngine;

namespace Onyx
{
    public enum AssetBundleHint
    {
        Ships,
        Items
    }

    /// <summary>
    /// Loads assets through the engine and makes, finds and destroys the objects built from them.
    /// </summary>
    public static class ResourceManager
    {
        public static Object LoadAsset(string path, AssetBundleHint hint)
        {
            return LoadAsset(path, hint, true, RootObjectContainer.ContainerType.LocalScene);
        }

        /// <summary>
        /// A prefab asked for as an instance is copied and put under the given root container.
        /// </summary>
        public static Object LoadAsset(string path, AssetBundleHint hint, bool instantiate, RootObjectContainer.ContainerType container)
        {
            Object asset = Resources.Load(path);
            GameObject prefab = asset as GameObject;
            if (!instantiate || prefab == null)
            {
                return asset;
            }
            GameObject instance = Object.Instantiate(prefab);
            RootObjectContainer.GetRootObjectContainer(container).ParentGameObjectToRootContainer(instance);
            return instance;
        }

        public static T AddComponent<T>(GameObject go) where T : Component
        {
            return go.AddComponent<T>();
        }

        public static T GetOrAddComponent<T>(GameObject go) where T : Component
        {
            T component = go.GetComponent<T>();
            return component != null ? component : go.AddComponent<T>();
        }

        public static void DestroyTexture(Texture texture)
        {
            Object.Destroy(texture);
        }

        public static void DestroyGameObject(GameObject go)
        {
            Object.Destroy(go);
        }

        public static void DestroyGameObjectImmediate(GameObject go)
        {
            Object.DestroyImmediate(go);
        }
    }
}
