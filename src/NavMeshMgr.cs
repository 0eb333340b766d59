using UnityEngine;

public class NavMeshMgr : SingleTon<NavMeshMgr>
{
    #region Data Member
    public GameObject m_nav_mesh;
    #endregion


    #region Function
    /// <summary>
    /// The nav mesh of a map is the prefab &lt;map&gt;_navmesh.
    /// </summary>
    public void CreateNavMesh(string map_prf_name)
    {
        m_nav_mesh = SingleTon<GameObjectPoolMgr>.inst.Create(map_prf_name + "_navmesh", Vector3.zero, Quaternion.identity, transform, true);
    }

    public void DestroyNavMesh()
    {
        SingleTon<GameObjectPoolMgr>.inst.Destroy(m_nav_mesh, 0f);
    }
    #endregion
}
