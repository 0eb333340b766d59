using UnityEngine;

/// <summary>
/// The live instance of T: the cached one, else the one in the scene, else a new GameObject named
/// after T with T added.
/// </summary>
public class SingleTon<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T s_inst;

    public static T inst
    {
        get
        {
            if (s_inst == null)
            {
                s_inst = FindObjectOfType<T>();
            }
            if (s_inst == null)
            {
                s_inst = new GameObject(typeof(T).Name).AddComponent<T>();
            }
            return s_inst;
        }
    }
}
