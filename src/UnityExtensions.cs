/*
 * Extension helpers that activate or deactivate a GameObject array and fetch a component, adding
 * one when absent.
 */
using UnityEngine;

public static class UnityExtensions
{
    /// <summary>
    /// Every element must be non-null. A null entry throws, and the entries after it keep their
    /// state.
    /// </summary>
    public static void SetActive(this GameObject[] objs, bool isActive)
    {
        for (int index = 0; index < objs.Length; index++)
        {
            objs[index].SetActive(isActive);
        }        
    }

    public static T GetOrAddComponent<T>(this Component component) where T : Component
    {
        var comp = component.GetComponent<T>();

        // Adds the component only when GetComponent found none, so repeated calls reuse a single
        // instance.
        if (null == comp)
        {
            comp = component.gameObject.AddComponent<T>();
        }

        return comp;
    }

    public static T GetOrAddComponent<T>(this GameObject gameObject) where T : Component
    {
        var comp = gameObject.GetComponent<T>();

        if (null == comp)
        {
            comp = gameObject.AddComponent<T>();
        }

        return comp;
    }

}
