using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A couple of useful extension methods.
/// </summary>
public static class ExtensionMethods
{
    /// <summary>
    /// A simple shortcut for resetting the position, rotation, and scale of a transform at once. Very commonly used.
    /// </summary>
    public static void ResetTransform(this Transform tr)
    {
        // Local values, so the transform sits at its parent's origin with unit scale.
        tr.localPosition = Vector3.zero;
        tr.localRotation = Quaternion.identity;
        tr.localScale = new Vector3(1, 1, 1);
    }

    /// <summary>
    /// Searches direct children only. With listToAdd, it appends TOut from every child having TFind
    /// and returns null. Without it, it returns TOut from the first matching child, or null.
    /// </summary>
    public static TOut GetAllItems<TFind, TOut>(this GameObject go, List<TOut> listToAdd = null) where TFind : Component where TOut : Component
    {
        TFind aux = null;
        for (int i = 0; i < go.transform.childCount; i++)
        {
            aux = go.transform.GetChild(i).GetComponent<TFind>();
            if (aux != null)
            {
                if(listToAdd != null)
                    listToAdd.Add(aux.GetComponent<TOut>());
                else
                    return aux.GetComponent<TOut>();
            }
        }
        return null;
    }
}
