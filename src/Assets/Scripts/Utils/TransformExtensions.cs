/*
 * Destroys all children of a transform and returns it for chaining.
 */
using UnityEngine;

public static class TransformExtensions
{
    public static Transform Clear(this Transform transform)
    {
        foreach (Transform child in transform)
        {
            Object.Destroy(child.gameObject);
        }
        return transform;
    }
}
