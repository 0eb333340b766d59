/*
 * Loads prefabs by name from Resources under ExportedAssets, caches them, and instantiates objects
 * that persist across scene loads. Spawn and Despawn form the pooled path: spawned objects sit in
 * m_l_actives, and despawned ones move deactivated to m_l_deactives, where the next Spawn reuses
 * them by exact name. Create and Destroy form an unpooled path whose objects appear in neither
 * list. UnLoad, UnLoadDeactives and ClearAll destroy objects and drop cached prefabs, either by
 * name prefix or all at once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameObjectPoolMgr : SingleTon<GameObjectPoolMgr>
{
    /// <summary>
    /// Objects handed out by Spawn; only entries here can be despawned.
    /// </summary>
    public List<GameObject> m_l_actives = new List<GameObject>();
    public List<GameObject> m_l_deactives = new List<GameObject>();

    /// <summary>
    /// Prefab cache keyed by the name given to Spawn or Create, filled on first load.
    /// </summary>
    public Dictionary<string, UnityEngine.Object> m_d_prefabs = new Dictionary<string, Object>();


    /// <summary>
    /// This instantiates cnt objects under the pool, deactivated and kept as deactives, so that
    /// Spawn reuses them.
    /// </summary>
    public void PreLoad(string name, int cnt)
    {
        for (int i = 0; i < cnt; ++i)
        {
            GameObject go = Create(name, Vector3.zero, Quaternion.identity, this.transform, false);
            m_l_deactives.Add(go);
        }
    }

    public void UnLoad(string pattern_name)
    {
        // Matches are gathered first and removed afterwards, because a List cannot change while
        // foreach walks it.
        List<GameObject> sub_list = m_l_actives.FindAll(
            delegate(GameObject go)
            {
                return go.name.StartsWith(pattern_name);
            }
            );

        foreach (GameObject go in sub_list)
        {
            GameObject.DestroyObject(go);
            m_l_actives.Remove(go);
        }

        sub_list = m_l_deactives.FindAll(
            delegate(GameObject go)
            {
                return go.name.StartsWith(pattern_name);
            }
            );

        foreach (GameObject go in sub_list)
        {
            GameObject.DestroyObject(go);
            m_l_deactives.Remove(go);
        }

        // Keys are removed after the loop for the same reason: a Dictionary cannot change during
        // enumeration.
        List<string> keys_for_removed = new List<string>();

        foreach (KeyValuePair<string, UnityEngine.Object> item in m_d_prefabs)
        {
            if (item.Key.StartsWith(pattern_name))
            {
                UnityEngine.Resources.UnloadAsset(item.Value);
                keys_for_removed.Add(item.Key);
            }
        }

        foreach (string key in keys_for_removed)
        {
            m_d_prefabs.Remove(key);
        }
    }

    public void UnLoadDeactives()
    {
        foreach (GameObject go in m_l_deactives)
        {
            GameObject.DestroyObject(go);
        }
        m_l_deactives.Clear();
    }

    /// <summary>
    /// A reused object is always activated, whatever b_active_wakeup says; the flag only affects
    /// fresh instances. Returns null when the resource cannot be loaded.
    /// </summary>
    public GameObject Spawn(string name, Vector3 v, Quaternion q, Transform t_parent = null, bool b_active_wakeup = true)
    {
        GameObject go_item = null;

        if (TryGetValue(ref m_l_deactives, name, out go_item))
        {
            m_l_deactives.Remove(go_item);
            m_l_actives.Add(go_item);

            go_item.SetActive(true);

            Reposition(ref go_item, t_parent, v, q);
        }
        else
        {
            if (!m_d_prefabs.ContainsKey(name))
            {
                UnityEngine.Object objPrefab = UnityEngine.Resources.Load("ExportedAssets/" + name);

                if (objPrefab == null)
                {
                    Debug.LogError("There is no resource, name : " + name);

                    return null;
                }

                m_d_prefabs.Add(name, objPrefab);
            }

            UnityEngine.Object objPrefab2 = null;

            m_d_prefabs.TryGetValue(name, out objPrefab2);


            // The given v and q are applied again by Reposition as local values under the parent.
            go_item = (GameObject)GameObject.Instantiate
                (
                objPrefab2,
                v,
                q
                );

            m_l_actives.Add(go_item);
            go_item.SetActive(b_active_wakeup);

            Reposition(ref go_item, t_parent, v, q);

            // Renaming drops Unity's "(Clone)" suffix, so the exact-name lookup in TryGetValue and
            // the prefix checks in UnLoad, ChangeParent and CallCloseRoutine match.
            go_item.name = name;

            GameObject.DontDestroyOnLoad(go_item);
        }

        return go_item;
    }

    /// <summary>
    /// Loads the same way as Spawn, but the object joins neither list, so Despawn ignores it; pair
    /// it with Destroy.
    /// </summary>
    public GameObject Create(string name, Vector3 v, Quaternion q, Transform t_parent = null, bool b_active_wakeup = true)
    {
        GameObject go_item = null;

        if (!m_d_prefabs.ContainsKey(name))
        {
            UnityEngine.Object objPrefab = UnityEngine.Resources.Load("ExportedAssets/" + name);

            if (objPrefab == null)
            {
                Debug.LogError("There is no resource, name : " + name);

                return null;
            }

            m_d_prefabs.Add(name, objPrefab);
        }

        UnityEngine.Object objPrefab2 = null;

        m_d_prefabs.TryGetValue(name, out objPrefab2);


        go_item = (GameObject)GameObject.Instantiate
            (
            objPrefab2,
            v,
            q
            );

        go_item.SetActive(b_active_wakeup);

        Reposition(ref go_item, t_parent, v, q);

        go_item.name = name;

        GameObject.DontDestroyOnLoad(go_item);

        return go_item;
    }

    IEnumerator CoDestroy(GameObject go_item, float f_time)
    {
        yield return new WaitForSeconds(f_time);

        GameObject.Destroy(go_item);
    }

    /// <summary>
    /// Destruction always runs through a coroutine on this manager and does not touch the pool
    /// lists.
    /// </summary>
    public void Destroy(GameObject go_item, float f_time = 0.0f)
    {
        StartCoroutine(CoDestroy(go_item, f_time));
    }

    IEnumerator CoDespawn(GameObject go_item, float f_time)
    {
        yield return new WaitForSeconds(f_time);

        _Despawn(go_item);
    }

    void _Despawn(GameObject go_item)
    {
        // Find returns the object or null, tested through Unity's bool conversion, so an object
        // already despawned or never spawned is ignored.
        if (m_l_actives.Find(delegate(GameObject item) { return item == go_item; }))
        {
            m_l_actives.Remove(go_item);
            m_l_deactives.Add(go_item);

            ChangeParent(go_item);

            CallCloseRoutine(go_item);

            go_item.SetActive(false);
        }
    }

    public void Despawn(GameObject go_item, float f_time = 0.0f)
    {
        // A positive delay defers the despawn through a coroutine; zero or a negative value
        // despawns at once.
        if (f_time > 0.0f)
        {
            StartCoroutine(CoDespawn(go_item, f_time));
        }
        else
        {
            _Despawn(go_item);
        }

        
    }

    bool TryGetValue(ref List<GameObject> l_pool, string name, out GameObject out_go)
    {
        bool b_find_it = false;


        out_go = l_pool.Find(delegate(GameObject x) 
        {
            // Destroyed entries test false here and are skipped.
            if (x)
            {
                return (x.name == name);
            }
            else
            {
                return false;
            }
        });

        if (out_go != null)
        {
            b_find_it = true;
        }

        return b_find_it;
    }



    public void ClearAll()
    {
        foreach (GameObject go in m_l_actives)
        {
            GameObject.DestroyObject(go);
        }

        m_l_actives.Clear();


        foreach (GameObject go in m_l_deactives)
        {
            GameObject.DestroyObject(go);
        }

        m_l_deactives.Clear();


        // Cached prefab assets are destroyed too, not only unloaded.
        foreach (var item in m_d_prefabs)
        {
            GameObject.DestroyObject(item.Value);
        }

        m_d_prefabs.Clear();
    }

    /// <summary>
    /// v and q are local to t_parent, or to the pool's own transform when no parent is given.
    /// </summary>
    void Reposition(ref GameObject go_item, Transform t_parent, Vector3 v, Quaternion q)
    {
        if (t_parent)
        {
            go_item.transform.parent = t_parent;
        }
        else
        {
            go_item.transform.parent = this.transform;
        }
        go_item.transform.localPosition = v;
        go_item.transform.localRotation = q;
    }

    void ChangeParent(GameObject go_item)
    {
        // Objects named hud_ keep their current parent when despawned; all others go back under
        // the pool.
        if (!go_item.name.StartsWith("hud_"))
        {
            go_item.transform.parent = this.transform;
        }
    }

    void CallCloseRoutine(GameObject go)
    {
        // Pooled item_ objects have their PickableItem closed and removed, so a reused object
        // carries no old item state.
        if (go.name.StartsWith("item_"))
        {
            PickableItem comp = go.GetComponent<PickableItem>();
            comp.Close();
            go.RemoveComponent<PickableItem>();
        }
    }
}
