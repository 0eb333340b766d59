/*
 * Extension helpers for GameObject and Transform: add or remove a component by type, search a
 * hierarchy by name, and test whether an object is a character, a living one, or a living Player.
 * Each character check builds on the one before it, so it also requires everything that one
 * requires.
 */
using UnityEngine;

public static class GameObjectExtension
{
    public static T SafeAddComponent<T>(this GameObject go) where T : Component
    {
        // An existing component of T is reused, so repeated calls never add a second one.
        T comp = go.GetComponent<T>();
        if (comp == null)
        {
            comp = go.AddComponent<T>();
        }
        return comp;
    }

    /// <summary>
    /// Removed at once, so the next spawn in the same frame can add a fresh one.
    /// </summary>
    public static void RemoveComponent<T>(this GameObject go) where T : Component
    {
        T comp = go.GetComponent<T>();
        if (comp != null)
        {
            Object.DestroyImmediate(comp);
        }
    }

    /// <summary>
    /// Depth first among the descendants; null when there is none of that name.
    /// </summary>
    public static Transform FindRecursively(this Transform tf, string name)
    {
        // Enumerating a Transform yields its direct children. Each child is tested before its own
        // subtree is searched, so a match deep in an earlier child beats a later sibling.
        foreach (Transform child in tf)
        {
            if (child.name == name)
            {
                return child;
            }
            Transform found = child.FindRecursively(name);
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }

    public static GameObject FindRecursively(this GameObject go, string name)
    {
        Transform found = go.transform.FindRecursively(name);
        return found == null ? null : found.gameObject;
    }

    public static bool IsCharacter(this GameObject go)
    {
        return go != null && go.GetComponent<FieldCharacterSystem>() != null;
    }

    public static bool IsCharacterAlive(this GameObject go)
    {
        // hp above 0 counts as alive. IsCharacter runs first, so this GetComponent is never null.
        return go.IsCharacter() && go.GetComponent<FieldCharacterSystem>().hp > 0;
    }

    public static bool IsPlayerAliveCharacter(this GameObject go)
    {
        return go.IsCharacterAlive() && go.GetComponent<FieldCharacterSystem>().charRole == CHAR_ROLE.Player;
    }
}
