// Stand-in of SRF (StompyRobot's SRF extension methods), not its code: the Transform and GameObject
// helpers the game calls. SRFTransformExtensions is in the global namespace, as ShopView.cs calls it
// by name without importing SRF; SRFGameObjectExtensions is in SRF.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class SRFTransformExtensions
{
    /// <summary>The transform's children, in sibling order (a copy: destroying or moving them while going through is safe).</summary>
    public static IEnumerable<Transform> GetChildren(this Transform t) => t.Cast<Transform>().ToList();

    /// <summary>Destroys every child's game object (at the end of the frame, as Object.Destroy does).</summary>
    public static void DestroyChildren(this Transform t)
    {
        foreach (var child in t.GetChildren()) Object.Destroy(child.gameObject);
    }
}

namespace SRF
{
    public static class SRFGameObjectExtensions
    {
        /// <summary>Destroys the game object's component of type T, if it has one.</summary>
        public static void RemoveComponentIfExists<T>(this GameObject go) where T : Component
        {
            var c = go.GetComponent<T>();
            if (c != null) Object.Destroy(c);
        }
    }
}
