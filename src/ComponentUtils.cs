using System.Reflection;
using UnityEngine;

namespace Game
{
    public static class ComponentUtils
    {
        public static T GetComponent<T>(Component component) where T : class
        {
            return component != null ? component.GetComponent<T>() : null;
        }

        /// <summary>
        /// Drops the references a destroyed component still holds, so what they point at can be
        /// collected.
        /// </summary>
        public static void NullOutObjectReferences(Component component)
        {
            foreach (var field in component.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (!field.FieldType.IsValueType)
                {
                    field.SetValue(component, null);
                }
            }
        }
    }
}
