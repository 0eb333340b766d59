using UnityEngine;

/// <summary>
/// The intro and hero maps, built once and hidden, and the field map of the running stage.
/// </summary>
public class MapMgr : SingleTon<MapMgr>
{
    public enum MAP_TYPE
    {
        NONE,
        IntroMap,
        HeroMap,
        StoryMap,
        FieldMap
    }

    #region Data Member
    public GameObject m_intro_map;
    public GameObject m_hero_map;
    public GameObject m_field_map;
    #endregion


    #region Function
    void Awake()
    {
        m_intro_map = SingleTon<GameObjectPoolMgr>.inst.Create("map_intro", Vector3.zero, Quaternion.identity, transform, false);
        m_hero_map = SingleTon<GameObjectPoolMgr>.inst.Create("map_hero", Vector3.zero, Quaternion.identity, transform, false);
    }

    /// <summary>
    /// The story is told on the hero map.
    /// </summary>
    public GameObject GetMap(MAP_TYPE mtype)
    {
        switch (mtype)
        {
            case MAP_TYPE.IntroMap: return m_intro_map;
            case MAP_TYPE.HeroMap:
            case MAP_TYPE.StoryMap: return m_hero_map;
            case MAP_TYPE.FieldMap: return m_field_map;
            default: return null;
        }
    }

    /// <summary>
    /// Shows that map only.
    /// </summary>
    public void ShowMap(MAP_TYPE mtype)
    {
        GameObject go_shown = GetMap(mtype);
        foreach (GameObject go_map in new GameObject[] { m_intro_map, m_hero_map, m_field_map })
        {
            if (go_map != null)
            {
                go_map.SetActive(go_map == go_shown);
            }
        }
    }

    public GameObject CreateFieldMap(string prf_name)
    {
        m_field_map = SingleTon<GameObjectPoolMgr>.inst.Create(prf_name, Vector3.zero, Quaternion.identity, transform, true);
        return m_field_map;
    }

    /// <summary>
    /// The map's characters are its children and go with it.
    /// </summary>
    public void DestroyFieldMap(GameObject go_map, float f_time)
    {
        SingleTon<GameObjectPoolMgr>.inst.Destroy(go_map, f_time);
    }

    public Transform GetHeroMapSpawnPoint(int n_idx)
    {
        return m_hero_map.transform.FindChild("pt_spawn_" + n_idx);
    }
    #endregion
}
