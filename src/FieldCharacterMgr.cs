using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The characters of the running stage, spawned under the field map. Allies (the player's side) and
/// enemies are kept apart; a character's death drops its item and may decide the stage.
/// </summary>
public class FieldCharacterMgr : SingleTon<FieldCharacterMgr>
{
    private const string FSM_NAME = "fsm_field_character";

    #region Data Member
    public GameObject m_player;
    public List<GameObject> m_l_active_enemies = new List<GameObject>();
    public List<GameObject> m_l_active_aliies = new List<GameObject>();
    #endregion


    #region Function
    /// <summary>
    /// Character 0 at the user's level.
    /// </summary>
    public GameObject CreatePlayerCharacter(Vector3 v, Quaternion q)
    {
        // The empty prf_name makes Create take the character table's prefab.
        m_player = CreateCharacter(0, SingleTon<GlobalApp>.inst.userLevel, v, q, CHAR_ROLE.Player, string.Empty);
        return m_player;
    }

    /// <summary>
    /// The player and role None are allies, every other role an enemy.
    /// </summary>
    public GameObject CreateCharacter(int n_char_id, int n_level, Vector3 v, Quaternion q, CHAR_ROLE role, string prf_name)
    {
        CHAR_SIDE side = role == CHAR_ROLE.Player || role == CHAR_ROLE.None ? CHAR_SIDE.Ally : CHAR_SIDE.Enemy;
        return Create(n_char_id, n_level, v, q, role, side, prf_name);
    }

    /// <summary>
    /// Role None drops no item and its death never decides the stage, whatever its side.
    /// </summary>
    public GameObject CreateCharacterWithSide(int n_char_id, int n_level, Vector3 v, Quaternion q, CHAR_SIDE side, string prf_name)
    {
        return Create(n_char_id, n_level, v, q, CHAR_ROLE.None, side, prf_name);
    }

    /// <summary>
    /// The character table's prefab, or prf_name where given; stats of its stat base row; one skill
    /// emitter per skill id of that row (the boss ids for a boss); its own FSM.
    /// </summary>
    GameObject Create(int n_char_id, int n_level, Vector3 v, Quaternion q, CHAR_ROLE role, CHAR_SIDE side, string prf_name)
    {
        // n_char_id must be in the character table: cdr is read below even when prf_name is given.
        CharacterDataRow cdr = SingleTon<DbMgr>.inst.gameObject.GetComponent<CharacterDataTable>().items.Find(x => x.n_id == n_char_id);
        if (string.IsNullOrEmpty(prf_name))
        {
            prf_name = cdr.prf_name;
        }

        // Spawned under the field map, so the character moves with it.
        GameObject go_char = SingleTon<GameObjectPoolMgr>.inst.Spawn(prf_name, v, q, SingleTon<MapMgr>.inst.m_field_map.transform);
        CharStatBaseDataRow csbdr = SingleTon<DbMgr>.inst.GetCharStatBaseDataRowByCharID(n_char_id, cdr.n_rarity);

        FieldCharacterSystem fcs = go_char.SafeAddComponent<FieldCharacterSystem>();
        fcs.Open(n_char_id, n_level, role, side, csbdr);

        int[] skill_ids = role == CHAR_ROLE.Boss ?
            new int[] { csbdr.n_skill_1_id_when_boss, csbdr.n_skill_2_id_when_boss, csbdr.n_skill_3_id_when_boss } :
            new int[] { csbdr.n_skill_1_id, csbdr.n_skill_2_id, csbdr.n_skill_3_id };
        foreach (int n_skill_id in skill_ids)
        {
            // A negative id marks an empty skill slot.
            if (n_skill_id < 0) continue;

            SkillDataRow sdr = SingleTon<DbMgr>.inst.GetSkillDataRow(n_skill_id);
            GameObject go_skill = SingleTon<SkillMgr>.inst.CreateSkillEmitter(sdr.prf_name, go_char.transform);
            go_skill.GetComponent<SkillBase>().Open(n_skill_id, go_char);
            // Kept on fcs so DestroyCharacter can close and destroy these emitters.
            fcs.m_l_skills.Add(go_skill);
        }

        fcs.m_fsm = SingleTon<FsmMgr>.inst.CreateFsm(go_char.transform, FSM_NAME);

        (side == CHAR_SIDE.Ally ? m_l_active_aliies : m_l_active_enemies).Add(go_char);

        return go_char;
    }

    public void DestroyCharacter(GameObject go_char)
    {
        if (go_char == null) return;

        // The side is not kept here, so both lists are tried; Remove on the other one does
        // nothing.
        m_l_active_aliies.Remove(go_char);
        m_l_active_enemies.Remove(go_char);
        if (go_char == m_player)
        {
            m_player = null;
        }

        FieldCharacterSystem fcs = go_char.GetComponent<FieldCharacterSystem>();
        foreach (GameObject go_skill in fcs.m_l_skills)
        {
            go_skill.GetComponent<SkillBase>().Close();
            SingleTon<SkillMgr>.inst.DestroySkillEmitter(go_skill);
        }
        fcs.m_l_skills.Clear();
        SingleTon<FsmMgr>.inst.DestroyFsm(fcs.m_fsm.gameObject);

        SingleTon<GameObjectPoolMgr>.inst.Despawn(go_char);
    }

    public void Close()
    {
        // GetAllCharacters returns a new list, so DestroyCharacter can remove from the lists
        // during this loop.
        foreach (GameObject go_char in GetAllCharacters())
        {
            DestroyCharacter(go_char);
        }
        m_player = null;
    }

    List<GameObject> GetAllCharacters()
    {
        List<GameObject> l_chars = new List<GameObject>(m_l_active_aliies);
        l_chars.AddRange(m_l_active_enemies);
        return l_chars;
    }

    public GameObject GetCharacter(string prf_name)
    {
        // First match, allies before enemies; null when none.
        return GetAllCharacters().Find(x => x.name == prf_name);
    }

    public GameObject GetCharacter(CHAR_ROLE role)
    {
        return GetAllCharacters().Find(x => x.GetComponent<FieldCharacterSystem>().charRole == role);
    }

    public int GetAliveSameSideCharCnt(CHAR_SIDE side)
    {
        // Dead characters stay in the lists until destroyed, hence the alive filter.
        return (side == CHAR_SIDE.Ally ? m_l_active_aliies : m_l_active_enemies).FindAll(x => x.IsCharacterAlive()).Count;
    }

    /// <summary>
    /// The dead stay stopped.
    /// </summary>
    public void StartAllFSM()
    {
        foreach (GameObject go_char in GetAllCharacters())
        {
            if (go_char.IsCharacterAlive())
            {
                go_char.GetComponent<FieldCharacterSystem>().m_fsm.StartBehaviour();
            }
        }
    }

    public void StopAllFSM()
    {
        foreach (GameObject go_char in GetAllCharacters())
        {
            // Unlike StartAllFSM, the dead are stopped too.
            go_char.GetComponent<FieldCharacterSystem>().m_fsm.StopBehaviour();
        }
    }

    /// <summary>
    /// Stops the dead character's FSM (a dead player is no longer m_player) and drops its item. The
    /// player's death loses the stage, the
    /// last enemy or boss's death wins it, once a stage.
    /// </summary>
    public void OnCharacterDead(GameObject go_char)
    {
        FieldCharacterSystem fcs = go_char.GetComponent<FieldCharacterSystem>();
        // Stopped before the drop and the result, so the dead character acts no more.
        fcs.m_fsm.StopBehaviour();
        if (go_char == m_player)
        {
            m_player = null;
        }

        switch (fcs.charRole)
        {
            case CHAR_ROLE.Enemy:
            case CHAR_ROLE.Boss:
                // The gold drop passes the character's level where the prompt drops pass 1.
                SingleTon<ItemMgr>.inst.DropItem("item_wealth_gold", ITEM_ID.Wealth_Gold, fcs.m_n_level, go_char.transform.localPosition, 0f);
                break;
            case CHAR_ROLE.Santa:
                SingleTon<ItemMgr>.inst.DropItem("item_prompt_gamble", ITEM_ID.Prompt_Gamble, 1, go_char.transform.localPosition, 0f);
                break;
            case CHAR_ROLE.Dealer:
                SingleTon<ItemMgr>.inst.DropItem("item_prompt_cart", ITEM_ID.Prompt_Cart, 1, go_char.transform.localPosition, 0f);
                break;
            case CHAR_ROLE.Smith:
                SingleTon<ItemMgr>.inst.DropItem("item_prompt_inventory", ITEM_ID.Prompt_Inventory, 1, go_char.transform.localPosition, 0f);
                break;
        }

        // CurState is tested first, so stage_state is only read in the stage state; once a result
        // is set, later deaths decide nothing.
        StageState stage_state = FindObjectOfType<StageState>();
        if (SingleTon<GameStateMgr>.inst.CurState != GAME_STATE_TYPE.StageState || stage_state.m_battle_result != StageState.BATTLE_RESULT.NONE)
        {
            return;
        }

        // Santa, Dealer, Smith and None deaths drop or not, but never decide the stage.
        if (fcs.charRole == CHAR_ROLE.Player)
        {
            stage_state.OnBattleStageResult(false);
        }
        else if ((fcs.charRole == CHAR_ROLE.Enemy || fcs.charRole == CHAR_ROLE.Boss) &&
                 GetAllCharacters().Find(x => x.IsCharacterAlive() && IsEnemyOrBoss(x)) == null)
        {
            stage_state.OnBattleStageResult(true);
        }
    }

    bool IsEnemyOrBoss(GameObject go_char)
    {
        CHAR_ROLE role = go_char.GetComponent<FieldCharacterSystem>().charRole;
        return role == CHAR_ROLE.Enemy || role == CHAR_ROLE.Boss;
    }
    #endregion
}
