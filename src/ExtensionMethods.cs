/*
 * Adds small helpers as extension methods: picking a random element of an array, picking a random
 * float between a Vector2's two components, and building a slash-separated hierarchy path for a
 * Component, Transform or GameObject. The three FullName overloads run the same parent walk,
 * differing only in where the starting name and transform come from.
 */
using UnityEngine;

namespace dratetia
{
    public static class ExtensionMethods
    {
        public static T Random<T>(this T[] data)
        {
            if(data.Length == 0)
            {
                Debug.LogWarning("Tried to get a random element from an empty array");
                return default(T);
            }
            // The int overload of Random.Range excludes its maximum, so the index is always
            // between 0 and Length - 1.
            return data[UnityEngine.Random.Range(0, data.Length)];
        }

        public static float Random(this Vector2 range)
        {
            // x is the lower bound and y the upper one, and the float overload can return either
            // end.
            return UnityEngine.Random.Range(range.x, range.y);
        }

        public static string FullName(this Component component)
        {
            string fullName = component.name;
            Transform ancestor = component.transform;
            // Names are prepended while walking up to the root, so "Wheel" under "Car" under
            // "Root" gives "Root/Car/Wheel".
            while (ancestor.parent != null)
            {
                ancestor = ancestor.parent;
                fullName = ancestor.name + "/" + fullName;
            }
            return fullName;
        }
        public static string FullName(this Transform transform)
        {
            string fullName = transform.name;
            Transform ancestor = transform;
            while (ancestor.parent != null)
            {
                ancestor = ancestor.parent;
                fullName = ancestor.name + "/" + fullName;
            }
            return fullName;
        }
        public static string FullName(this GameObject gameObject)
        {
            string fullName = gameObject.name;
            Transform ancestor = gameObject.transform;
            while (ancestor.parent != null)
            {
                ancestor = ancestor.parent;
                fullName = ancestor.name + "/" + fullName;
            }
            return fullName;
        }
    }
}
