/*
 * Tracks flying item icons created through the pool's untracked Create path. Each icon's item
 * value is credited to the player when the icon is destroyed, or when Close flushes every icon
 * still in flight.
 */
using UnityEngine;
using System.Collections.Generic;

public class FlyingItemIconMgr : SingleTon<FlyingItemIconMgr> {

    public List<GameObject> m_l_actives = new List<GameObject>();

    public GameObject CreateFlyingItemIcon(ITEM_ID item_id, int n_item_value, Vector3 v3_src, Vector3 v3_dst)
    {
        GameObject go_flying_item_icon = SingleTon<GameObjectPoolMgr>.inst.Create("spr_flying_icon", v3_src, Quaternion.identity, SingleTon<GuiMgr>.inst.transform);

        go_flying_item_icon.transform.localScale = Vector3.one;

        FlyingItemIcon pk = go_flying_item_icon.SafeAddComponent<FlyingItemIcon>();

        pk.Open(item_id, n_item_value, v3_src, v3_dst);

        m_l_actives.Add(go_flying_item_icon);

        return go_flying_item_icon;
    }

    public void DestroyFlyingItemIcon(GameObject go_item)
    {
        // An icon missing from the active list was already credited; returning here keeps its
        // value from being added twice.
        if (m_l_actives.IndexOf(go_item) < 0)
        {
            Debug.Log("Already flying item icon was destoried, name: " + go_item.name);
            return;
        }

        // Credits the value before the object is removed and sent for destruction.
        UpdateItemValue(go_item);

        m_l_actives.Remove(go_item);
        SingleTon<GameObjectPoolMgr>.inst.Destroy(go_item);
    }

    /// <summary>
    /// Icons still flying are credited before they are destroyed, so closing keeps their pending
    /// pickups.
    /// </summary>
    public void Close()
    {
        foreach (var go_item in m_l_actives)
        {
            UpdateItemValue(go_item);
            SingleTon<GameObjectPoolMgr>.inst.Destroy(go_item);
        }

        m_l_actives.Clear();
    }

    void UpdateItemValue(GameObject go_item)
    {
        FlyingItemIcon comp = go_item.GetComponent<FlyingItemIcon>();
        comp.UpdateItemValue();
        go_item.RemoveComponent<FlyingItemIcon>();
    }
}
