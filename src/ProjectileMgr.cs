/*
 * Spawns projectiles from the object pool under the field map and tracks each live one in
 * m_l_active_projectiles. It despawns a projectile on hit, on lifetime expiry, or when Close
 * sweeps them all. The list is what makes despawn happen once: DestroyProjectile acts only on
 * listed objects and removes them.
 */
using System.Collections.Generic;

using UnityEngine;


public class ProjectileMgr : SingleTon<ProjectileMgr>
{
    #region Data Member
    public List<GameObject> m_l_active_projectiles = new List<GameObject>();
    #endregion


    #region Function
    /// <summary>
    /// Lifetime expiry. It runs on the projectile, so a hit's despawn or the projectile's
    /// destruction ends it.
    /// </summary>
    System.Collections.IEnumerator CoDestroyProjectile(GameObject go_projectile, float f_life_time)
    {
        yield return new WaitForSeconds(f_life_time);
        DestroyProjectile(go_projectile);
    }
    
    public GameObject LaunchProjectile(string prf_name, Vector3 v_direction, GameObject go_src,
                             GameObject go_skill = null,
                             System.Action<GameObject> act_on_hit = null,
                             float f_life_time = 5.0f)
    {
        GameObject go = SingleTon<GameObjectPoolMgr>.inst.Spawn(
                            SingleTon<DbMgr>.inst.RefinePrfName(prf_name, go_src),
                            Vector3.zero, Quaternion.identity,
                            SingleTon<MapMgr>.inst.m_field_map.transform, true);
        // Placed one unit in front of the source and raised by 0.5. For example, a source at
        // (0,0,0) facing +z fires from (0,0.5,1).
        go.transform.position = go_src.transform.position + go_src.transform.forward;
        go.transform.position += new Vector3(0, 0.5f, 0);
        ProjectileBase pb = go.GetComponent<ProjectileBase>();
        // Open must come before Launch, since OnLaunch reads the source transform stored here.
        pb.Open(go_src, go_skill, act_on_hit);
        pb.Launch(v_direction);
        m_l_active_projectiles.Add(go);
        
        // Started after the list insert, so the timed DestroyProjectile finds the entry unless a
        // hit removed it first.
        pb.StartCoroutine(CoDestroyProjectile(go, f_life_time));
        
        return go;
    }
    
    /// <summary>
    /// Safe to call twice for the same projectile. Only the first call closes and despawns it.
    /// </summary>
    public void DestroyProjectile(GameObject go_projectile)
    {
        if (m_l_active_projectiles.IndexOf(go_projectile) < 0) {
            return;
        }
        
        ProjectileBase pb = go_projectile.GetComponent<ProjectileBase>();
        pb.Close();
        
        m_l_active_projectiles.Remove(go_projectile);
        SingleTon<GameObjectPoolMgr>.inst.Despawn(go_projectile, 0.0f);
    }
    
    public void Close()
    {
        // Closes and despawns without removing inside the loop; the list is cleared once
        // afterwards, so the foreach is not disturbed.
        foreach (GameObject go in m_l_active_projectiles) {
            ProjectileBase pb = go.GetComponent<ProjectileBase>();
            pb.Close();
            SingleTon<GameObjectPoolMgr>.inst.Despawn(go, 0.0f);
        }
        
        m_l_active_projectiles.Clear();
    }
    #endregion
}
