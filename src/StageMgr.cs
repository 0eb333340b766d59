/*
 * Builds and tears down a battle stage. Open resets the boss-inspected flag and starts CoOpen,
 * which spreads the work over several frames. CoOpen loads the stage row, creates the nav mesh and
 * the field map, and spawns the player, the enemies, at most one event character and, on boss
 * stages, a boss. It then starts the music, points the camera at the player and finally runs the
 * stored load callback. Close starts CoClose, which removes the field map and then the nav mesh,
 * and drops the callback.
 */
using System;
using System.Collections.Generic;

using UnityEngine;


public class StageMgr : SingleTon<StageMgr>
{
    #region Data Member
    public GameObject m_field_map;
    private System.Action m_act_on_load_complete;
    #endregion


    #region Data Member Property
    /// <summary>
    /// Set in CoOpen when the current stage number equals the row's boss stage number; read-only
    /// outside.
    /// </summary>
    public bool isBoss
    {
        get {
            return m_b_boss;
        }
    }
    
    private bool m_b_boss;
    private bool m_b_boss_inspected;
    /// <summary>
    /// Reset to false by each Open; anything else changes it only through this setter.
    /// </summary>
    public bool isBossInspected {
        set { m_b_boss_inspected = value; }
        get { return m_b_boss_inspected; }
    }
    #endregion


    #region Function
    System.Collections.IEnumerator CoOpen(int n_level)
    {
        // This first yield also means the callback, assigned after StartCoroutine in Open, is
        // stored before the rest of the coroutine runs.
        yield return new WaitForEndOfFrame();
        // 스테이지 레벨에 따라 eq 몬스터 세팅(일반몹, 보스몹 구분) 
        StageDataRow sdr = SingleTon<DbMgr>.inst.GetStageDataRow(
                            SingleTon<GlobalApp>.inst.m_n_cur_stage_number);
        // The row above is chosen by GlobalApp's current stage number, the same number compared
        // for the boss flag below.
        Debug.Log("Init stage level with, sdr.stagenum: " + sdr.n_boss_stage_num);

        /////////////////////////
        // Nav Mesh Mgmt
        // create nav mesh
        SingleTon<NavMeshMgr>.inst.CreateNavMesh(sdr.map_prf_name);

        /////////////////////////
        // Map Mgmt
        // Field Map 맵 생성 및 보이기.
        m_field_map = SingleTon<MapMgr>.inst.CreateFieldMap(sdr.map_prf_name);
        SingleTon<MapMgr>.inst.ShowMap(MapMgr.MAP_TYPE.FieldMap);
        // The map prefab's MapPrefabInfo supplies every spawn point used below for the player,
        // enemies, event characters and boss.
        MapPrefabInfo mpi = m_field_map.GetComponent<MapPrefabInfo>();
        
        int n_enemy_char_id = 0;
        int n_cur_stage = SingleTon<GlobalApp>.inst.m_n_cur_stage_number;
        m_b_boss = n_cur_stage == sdr.n_boss_stage_num;
        
        // Two more frame waits before any character is created on the new map and nav mesh.
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        ////////////////////////////////////
        // Character Mgmt
        // Player 생성
        GameObject go_player = SingleTon<FieldCharacterMgr>.inst.CreatePlayerCharacter(mpi.GetPlayerSpawnPt(),
                                                                    Quaternion.identity);

        /////////////////////////////////////////////////
        // 무작위로뽑은 spawn pos 로 enemy 생성
        Vector3[] l_enemy_spawn_pts = mpi.GetEnemySpawnPt();
        foreach (Vector3 v3_spawnpt in l_enemy_spawn_pts) {
            // Integer Random.Range excludes the maximum, so each spawn point gets 3 or 4 enemies.
            int n_cnt = UnityEngine.Random.Range(3, 5); // Min 포함, Max 미포함.
            for(int i=0; i<n_cnt; ++i) {
                // Groups cycle by index: with 4 enemies they draw from groups 1, 2 and 3, then
                // group 1 again.
                int n_group = i % 3;
                int n_enemy_min_char_id = 0;
                int n_enemy_max_char_id = 0;
                if (n_group == 0) {
                    n_enemy_min_char_id = sdr.n_enemy_1_min_char_id;
                    n_enemy_max_char_id = sdr.n_enemy_1_max_char_id;
                } else if (n_group == 1) {
                    n_enemy_min_char_id = sdr.n_enemy_2_min_char_id;
                    n_enemy_max_char_id = sdr.n_enemy_2_max_char_id;
                } else if (n_group == 2) {
                    n_enemy_min_char_id = sdr.n_enemy_3_min_char_id;
                    n_enemy_max_char_id = sdr.n_enemy_3_max_char_id;
                }
                
                // Again max-exclusive: a range of 10 to 13 yields 10, 11 or 12, and equal bounds
                // yield that bound.
                n_enemy_char_id = UnityEngine.Random.Range(n_enemy_min_char_id, n_enemy_max_char_id);
                
                GameObject go_char = SingleTon<FieldCharacterMgr>.inst.CreateCharacter(n_enemy_char_id,
                                         n_cur_stage,
                                         v3_spawnpt, Quaternion.identity,
                                         CHAR_ROLE.Enemy,
                                         string.Empty);
                // One frame after creation, the enemy is moved to a nearby nav mesh position from
                // DbMgr, since all enemies of a spawn point start at the same spot.
                yield return new WaitForEndOfFrame();
                go_char.transform.position = SingleTon<DbMgr>.inst.GetNearNavMeshPos(go_char.transform.position, 1.0f);
            }
        }

        /////////////////////////////////////////////////
        // 무작위로 event 캐릭터 생성
        // 산타(59) 5%
        if (SingleTon<DbMgr>.inst.GetProbOfPercent(5)) {
            GameObject go_char = SingleTon<FieldCharacterMgr>.inst.CreateCharacter(59,
                                     n_cur_stage,
                                     mpi.GetRandomEnemySpawnPt(), Quaternion.identity,
                                     CHAR_ROLE.Santa,
                                     string.Empty);
            
            yield return new WaitForEndOfFrame();
            go_char.transform.position = SingleTon<DbMgr>.inst.GetNearNavMeshPos(go_char.transform.position, 1.0f);
        }
        
        // 흥정자(57) 5%
        else if (SingleTon<DbMgr>.inst.GetProbOfPercent(5)) {
            GameObject go_char = SingleTon<FieldCharacterMgr>.inst.CreateCharacter(57,
                                     n_cur_stage,
                                     mpi.GetRandomEnemySpawnPt(), Quaternion.identity,
                                     CHAR_ROLE.Dealer,
                                     string.Empty);
            
            yield return new WaitForEndOfFrame();
            go_char.transform.position = SingleTon<DbMgr>.inst.GetNearNavMeshPos(go_char.transform.position, 1.0f);
        }
        
        // 대장장이(60) 5%
        else if (SingleTon<DbMgr>.inst.GetProbOfPercent(5)) {
            // Unlike the other two, the smith is not moved onto the nav mesh, and a localized
            // notice announces it.
            SingleTon<FieldCharacterMgr>.inst.CreateCharacter(60,
                                     n_cur_stage,
                                     mpi.GetRandomEnemySpawnPt(), Quaternion.identity,
                                     CHAR_ROLE.Smith,
                                     string.Empty);
            
            SingleTon<NoticeMgr>.inst.Notice(SingleTon<LocaleMgr>.inst.Get("SMITH_APPEAR_NOTICE"), 1.0f);
        }
        
        
        ////////////////////////////////////
        // Boss 캐릭터 생성
        if (m_b_boss) {
            // The boss is created at the row's boss level rather than the stage number used for
            // the other characters.
            GameObject go_boss = SingleTon<FieldCharacterMgr>.inst.CreateCharacter(
                                                                    sdr.n_boss_char_id,
                                                                    sdr.n_boss_char_lv,
                                                                    mpi.GetBossSpawnPt(),
                                                                    Quaternion.identity,
                                                                    CHAR_ROLE.Boss,
                                                                    string.Empty);

            // Boss 캐릭터의 크기를 키운다.
            CharacterPrefabData cpd_boss = go_boss.GetComponent<CharacterPrefabData>();
            // Uniform scale from the prefab data; for example, 1.5 makes the boss one and a half
            // times its normal size.
            go_boss.transform.localScale = Vector3.one * cpd_boss.m_f_scale_of_boss;
        }
        
        // 배경음악 재생.
        SingleTon<SoundMgr>.inst.PlayBgm("snd_bgm_battle_normal_2", 0f);
        
        /////////////////////////////
        // Setup Main Camera
        SingleTon<CameraMgr>.inst.SetMainCamera(MapMgr.MAP_TYPE.FieldMap, go_player.transform);

        // Runs only after everything above, so the caller sees a fully built stage.
        if (m_act_on_load_complete != null) {
            m_act_on_load_complete.Invoke();
        }
    }
    
	public void Open(int n_level, System.Action act_on_load_complete)
    {
        m_b_boss_inspected = false;
        // 호출 스크립트에 의해 맵이 로딩 완료되면 호출 함수를 callback 해줌.
        StartCoroutine(CoOpen(n_level));
        m_act_on_load_complete = act_on_load_complete;
    }
    
    System.Collections.IEnumerator CoClose()
    {
        SingleTon<MapMgr>.inst.DestroyFieldMap(m_field_map, 0f); // field map 이 가지고 있는 모든 chracter 제거됨.
        // The nav mesh is removed only a frame after the map's destroy request.
        yield return new WaitForEndOfFrame();
        ////////////////////////////
        // destroy nav mesh
        SingleTon<NavMeshMgr>.inst.DestroyNavMesh();
    }
    
    public void Close()
    {
        // Also drops the load callback, so a CoOpen still running will not invoke it.
        StartCoroutine(CoClose());
        m_act_on_load_complete = null;
    }
	#endregion
}
