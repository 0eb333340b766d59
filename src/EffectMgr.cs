using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Effects come from the pool and go back to it; DespawnEffect on each effect prefab ends it.
/// </summary>
public class EffectMgr : SingleTon<EffectMgr>
{
    #region Data Member
    public List<GameObject> m_l_active_effects = new List<GameObject>();
    #endregion


    #region Function
    public GameObject PlayEffect(string prf_name, Vector3 v, Transform t_parent, bool b_active_wakeup = true)
    {
        GameObject go_effect = SingleTon<GameObjectPoolMgr>.inst.Spawn(prf_name, v, Quaternion.identity, t_parent, b_active_wakeup);
        m_l_active_effects.Add(go_effect);
        return go_effect;
    }

    public void DestroyEffect(GameObject go_effect)
    {
        // An effect not in the list is left alone, so a second call never despawns it twice.
        if (m_l_active_effects.Remove(go_effect))
        {
            SingleTon<GameObjectPoolMgr>.inst.Despawn(go_effect);
        }
    }

    public void Close()
    {
        foreach (GameObject go_effect in m_l_active_effects)
        {
            SingleTon<GameObjectPoolMgr>.inst.Despawn(go_effect);
        }
        // Cleared after the loop, since removing inside the foreach would break the enumeration.
        m_l_active_effects.Clear();
    }
    #endregion
}
