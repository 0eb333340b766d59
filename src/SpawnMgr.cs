/*
 * Holds the player and enemy spawn positions. SpawnEnemyCharacter places one pooled
 * cha_enemy_knight at the enemy position, unrotated, as a child of the field map.
 */
using UnityEngine;


public class SpawnMgr : SingleTon<SpawnMgr>
{
    #region Data Member
    public Vector3 m_v_player_spawn_pos = Vector3.zero;
    public Vector3 m_v_enemy_spawn_pos = Vector3.zero;
    #endregion
    

    #region Function
    public void SpawnPlayerCharacter()
    {
    }
    
    public void SpawnEnemyCharacter()
    {
        GameObject go = SingleTon<MapMgr>.inst.m_field_map;
        SingleTon<GameObjectPoolMgr>.inst.Spawn("cha_enemy_knight",
                                                m_v_enemy_spawn_pos,
                                                Quaternion.identity,
                                                go.transform, true);
    }
    #endregion
}
