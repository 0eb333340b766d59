using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Loaded assets by key: loaded once through the given loader, then the same object again.
/// </summary>
public class UnityObjectPoolMgr : MonoBehaviour
{
    #region Data Member
    private Dictionary<string, UnityEngine.Object> m_d_objs = new Dictionary<string, UnityEngine.Object>();
    #endregion


    #region Function
    /// <summary>
    /// A load that gives nothing is not kept and returns null.
    /// </summary>
    public UnityEngine.Object Get(string key, Func<string, UnityEngine.Object> loader)
    {
        UnityEngine.Object obj;
        if (!m_d_objs.TryGetValue(key, out obj))
        {
            obj = loader(key);
            if (obj == null)
            {
                Debug.LogError("Asset not loaded : " + key);
                return null;
            }
            m_d_objs.Add(key, obj);
        }
        return obj;
    }

    public void Del(string key, Action<UnityEngine.Object> unloader)
    {
        UnityEngine.Object obj;
        if (m_d_objs.TryGetValue(key, out obj))
        {
            m_d_objs.Remove(key);
            unloader(obj);
        }
    }

    public void ClearAll()
    {
        m_d_objs.Clear();
    }
    #endregion
}
