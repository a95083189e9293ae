using System.Collections;
using UnityEngine;

namespace Onyx
{
    /// <summary>
    /// Base of the game's components: turns the engine's messages into virtual Onyx calls.
    /// </summary>
    public class OnyxBehavior : MonoBehaviour
    {
        private void Awake()
        {
            CacheComponents();
            OnyxAwake();
        }

        private void OnEnable()
        {
            OnyxEnable();
        }

        // The preactivate routine runs to its end at once, as ShipSpawnPoint.SpawnShip runs its
        // routine.
        private void Start()
        {
            IEnumerator routine = PreactivateRoutine();
            while (routine.MoveNext()) { }
        }

        private void Update()
        {
            OnyxUpdate();
        }

        private void OnDisable()
        {
            OnyxDisable();
        }

        private void OnDestroy()
        {
            OnyxDestroy();
        }

        private void OnValidate()
        {
            OnyxValidate();
        }

        public virtual void CacheComponents() { }

        protected virtual void OnyxAwake() { }

        protected virtual void OnyxEnable() { }

        protected virtual void OnyxUpdate() { }

        protected virtual void OnyxDisable() { }

        protected virtual void OnyxDestroy() { }

        protected virtual void OnyxValidate() { }

        protected virtual IEnumerator PreactivateRoutine()
        {
            yield break;
        }
    }

    /// <summary>
    /// The last one to wake is the instance; it is cleared on destroy only while it is still this
    /// one.
    /// </summary>
    public class SingletonBehavior<T> : OnyxBehavior where T : SingletonBehavior<T>
    {
        public static T Instance { get; private set; }

        protected override void OnyxAwake()
        {
            base.OnyxAwake();
            Instance = (T)this;
        }

        protected override void OnyxDestroy()
        {
            if (Instance == this) Instance = null;
            base.OnyxDestroy();
        }
    }
}
