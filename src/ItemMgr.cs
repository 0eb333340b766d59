/*
 * Drops pickable items into the field map from the pool and tosses them with physics. Each item is
 * tracked until a pickup, a timeout or Close despawns it.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemMgr : SingleTon<ItemMgr> {

    public List<GameObject> m_l_active_items = new List<GameObject>();

    public GameObject DropItem(string prf_name, ITEM_ID item_id, int item_cnt, Vector3 v, float f_duration = 3.0f)
    {
        GameObject parent = SingleTon<MapMgr>.inst.m_field_map;
        // The item spawns one unit above v, under the field map transform.
        GameObject go_item = SingleTon<GameObjectPoolMgr>.inst.Spawn(prf_name, v + Vector3.up, Quaternion.identity, parent.transform);


        PickableItem pk = go_item.SafeAddComponent<PickableItem>();
        pk.Open(item_id, item_cnt);        

        if (go_item.rigidbody)
        {
            // A random horizontal push of 0 to 10 on x and z, plus a fixed upward force of 5000;
            // the torque follows this manager's forward direction.
            Vector3 randomForce = new Vector3(Random.Range(0.0f,10.0f), 0.0f, Random.Range(0.0f, 10.0f));
            go_item.rigidbody.AddForce(randomForce + (Vector3.up * 5000.0f));

            go_item.rigidbody.AddTorque((this.transform.forward + Vector3.up) * 5000.0f);

            SingleTon<SoundMgr>.inst.PlaySound3DAtTransform("snd_gui_xylo", go_item.transform);

        }

        if (f_duration > 0.0f)
        {
            // Runs on the item, so a pickup's despawn ends it.
            pk.StartCoroutine(CoDestroyItem(go_item, f_duration));
        }

        m_l_active_items.Add(go_item);

        return go_item;
    }

    System.Collections.IEnumerator CoDestroyItem(GameObject go_item, float f_duration)
    {
        yield return new WaitForSeconds(f_duration);
        DestoryItem(go_item);
    }

    public void DestoryItem(GameObject go_item)
    {
        // Items already removed are skipped, so a timeout that fires after a pickup does nothing.
        if (m_l_active_items.IndexOf(go_item) < 0)
        {
            Debug.Log("Already item was destoried, name: " + go_item.name);
            return;
        }

        m_l_active_items.Remove(go_item);
        SingleTon<GameObjectPoolMgr>.inst.Despawn(go_item);
    }

    public void Close()
    {
        // Despawns every tracked item through the pool without the active-list check.
        foreach(var item in m_l_active_items)
        {
            SingleTon<GameObjectPoolMgr>.inst.Despawn(item);
        }
        m_l_active_items.Clear();
    }
}
