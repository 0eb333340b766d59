using System.Collections.Generic;
using NodeCanvas.StateMachines;
using UnityEngine;
using Xunit;

public class BattleTests
{
    static FieldCharacterMgr Fcm { get { return FieldCharacterMgr.inst; } }

    static FieldCharacterSystem Fcs(GameObject go)
    {
        return go.GetComponent<FieldCharacterSystem>();
    }

    static SkillBase Skill(GameObject go_char, int n_idx = 0)
    {
        return Fcs(go_char).m_l_skills[n_idx].GetComponent<SkillBase>();
    }

    /// <summary>A fresh enemy standing right in front of the player (inside its melee box).</summary>
    static GameObject EnemyInFront(int n_char_id = 30, CHAR_ROLE role = CHAR_ROLE.Enemy)
    {
        return Fcm.CreateCharacter(n_char_id, 1, new Vector3(0, 0, 1.5f), Quaternion.identity, role, string.Empty);
    }

    static void KillAll(List<GameObject> l_chars)
    {
        foreach (GameObject go in l_chars.ToArray()) Fcs(go).hp = 0;
    }

    [Fact]
    public void StageOpenPlacesThePlayerAndThreeOrFourEnemiesAtEachSpawnPoint()
    {
        World.BootToStage();
        MapPrefabInfo mpi = MapMgr.inst.m_field_map.GetComponent<MapPrefabInfo>();

        Assert.Equal("map_1_navmesh", NavMeshMgr.inst.m_nav_mesh.name);
        Assert.True(MapMgr.inst.m_field_map.activeSelf && !MapMgr.inst.m_hero_map.activeSelf);
        Assert.Equal(mpi.GetPlayerSpawnPt(), Fcm.m_player.transform.localPosition);
        foreach (Vector3 pt in mpi.GetEnemySpawnPt())
        {
            List<GameObject> l_here = Fcm.m_l_active_enemies.FindAll(x => x.transform.localPosition == pt && Fcs(x).charRole == CHAR_ROLE.Enemy);
            Assert.InRange(l_here.Count, 3, 4);
            int[] expected_ids = { 30, 31, -1, 30 };
            for (int i = 0; i < l_here.Count; i++)
            {
                if (i == 2) Assert.InRange(Fcs(l_here[i]).m_n_char_id, 30, 32);
                else Assert.Equal(expected_ids[i], Fcs(l_here[i]).m_n_char_id);
                Assert.Equal(1, Fcs(l_here[i]).m_n_level);
            }
        }
        Assert.Null(Fcm.GetCharacter(CHAR_ROLE.Boss));
        Assert.Equal("snd_bgm_battle_normal_2", MasterAudio.playlistClip);
        Assert.Equal(Fcm.m_player.transform.position + new Vector3(0, 10, -8), CameraMgr.inst.m_main_camera.transform.position);
        Assert.False(World.Shown("panel_loading"));
        Assert.True(Fcs(Fcm.m_player).m_fsm.isRunning);
        Assert.Equal("panel_stage_battle", World.Panels());
        Assert.Equal("1", World.Labels("lbl_stage_num"));
        Assert.Equal("Stage 1", World.Labels("hud_notice"));
    }

    [Fact]
    public void TheRowsBossStageAddsTheScaledBossWithItsBossSkills()
    {
        World.BootToStage(4);
        GameObject boss = Fcm.GetCharacter(CHAR_ROLE.Boss);

        Assert.Equal(new Vector3(0, 0, 12), boss.transform.localPosition);
        Assert.Equal(Vector3.one * 1.5f, boss.transform.localScale);
        Assert.Equal(5, Fcs(boss).m_n_level);
        Assert.Equal(new[] { "skill_melee_attack", "skill_ranged_attack" }, Fcs(boss).m_l_skills.ConvertAll(x => x.name).ToArray());
        Assert.Equal("Stage 5 - Golem", World.Labels("hud_notice"));
    }

    /// <summary>Santa, else the dealer, else the smith, 5% each: seeds are tried until all three came.</summary>
    [Fact]
    public void AnEventCharacterMayJoinTheStageWithItsNotice()
    {
        Dictionary<CHAR_ROLE, string> d_notices = new Dictionary<CHAR_ROLE, string> {
            { CHAR_ROLE.Santa, "Santa is here!" }, { CHAR_ROLE.Dealer, "A dealer is here!" }, { CHAR_ROLE.Smith, "A smith is here!" } };
        HashSet<CHAR_ROLE> seen = new HashSet<CHAR_ROLE>();
        for (int seed = 0; seed < 400 && seen.Count < 3; seed++)
        {
            World.BootToStage(0, seed);
            foreach (CHAR_ROLE role in d_notices.Keys)
            {
                GameObject go = Fcm.GetCharacter(role);
                Assert.Equal(go != null, World.Labels("hud_notice").Contains(d_notices[role]));
                if (go == null) continue;
                Assert.Equal(CHAR_SIDE.Enemy, Fcs(go).charSide);
                Assert.Equal(0f, go.transform.position.y);
                seen.Add(role);
            }
        }
        Assert.Equal(3, seen.Count);
    }

    [Fact]
    public void CharactersGetLevelScaledStatsTheirSkillsAndTheirOwnFsm()
    {
        World.BootToStage();
        GameObject knight = Fcm.CreateCharacter(30, 3, Vector3.zero, Quaternion.identity, CHAR_ROLE.Enemy, string.Empty);
        GameObject priest = Fcm.CreateCharacter(0, 1, Vector3.zero, Quaternion.identity, CHAR_ROLE.None, "cha_priest");
        GameObject minion = Fcm.CreateCharacterWithSide(43, 2, Vector3.zero, Quaternion.identity, CHAR_SIDE.Enemy, string.Empty);

        Assert.Equal(600, Fcs(knight).hp);
        Assert.Equal(72, Fcs(knight).m_n_ap);
        Assert.Equal(2f, Fcs(knight).m_f_skill_cooltime);
        Assert.Equal(new Vector3(2, 1, 2), Skill(knight).GetComponent<BoxCollider>().size);
        Assert.Equal(new Vector3(0, 0, 1), Skill(knight).GetComponent<BoxCollider>().center);
        Assert.Same(knight, Skill(knight).m_go_src);
        Assert.Same(knight.transform, Fcs(knight).m_fsm.agent);
        Assert.NotSame(Fcs(knight).m_fsm, Fcs(Fcm.m_player).m_fsm);
        Assert.Equal(CHAR_SIDE.Enemy, Fcs(knight).charSide);
        Assert.Equal("cha_priest", priest.name);
        Assert.Equal(CHAR_SIDE.Ally, Fcs(priest).charSide);
        Assert.Contains(priest, Fcm.m_l_active_aliies);
        Assert.Equal(CHAR_SIDE.Enemy, Fcs(minion).charSide);
        Assert.Contains(minion, Fcm.m_l_active_enemies);
    }

    [Fact]
    public void SkillTargetsFollowTheSideRuleAndLeaveOnExitOrDeath()
    {
        World.BootToStage();
        GameObject player = Fcm.m_player;
        GameObject enemy = EnemyInFront();
        GameObject priest = Fcm.CreateCharacterWithSide(43, 1, Vector3.zero, Quaternion.identity, CHAR_SIDE.Ally, string.Empty);
        SkillBase melee = Skill(player);
        SkillBase heal = Skill(priest);

        foreach (GameObject go in new[] { enemy, enemy, priest, player }) melee.SendMessage("OnTriggerEnter", go.collider);
        Assert.Equal(new[] { enemy }, melee.m_l_targets.ToArray());
        foreach (GameObject go in new[] { enemy, priest, player }) heal.SendMessage("OnTriggerEnter", go.collider);
        Assert.Equal(new[] { priest, player }, heal.m_l_targets.ToArray());
        heal.m_target_side = SkillBase.TARGET_SIDE.SAME_WITHOUT_ME;
        heal.m_l_targets.Clear();
        foreach (GameObject go in new[] { priest, player }) heal.SendMessage("OnTriggerEnter", go.collider);
        Assert.Equal(new[] { player }, heal.m_l_targets.ToArray());

        heal.SendMessage("OnTriggerExit", player.collider);
        Assert.Empty(heal.m_l_targets);
        Assert.Equal(1, melee.GetAliveTargetCnt());
        Fcs(enemy).hp = 0;
        Assert.Equal(0, melee.GetAliveTargetCnt());
        Assert.Empty(melee.m_l_targets);
    }

    [Fact]
    public void MeleeEmitDamagesHitsBackAndCoolsDown()
    {
        World.BootToStage();
        GameObject player = Fcm.m_player;
        GameObject enemy = EnemyInFront();
        GameObject boss = EnemyInFront(40, CHAR_ROLE.Boss);
        SkillBase melee = Skill(player);
        Assert.False(melee.IsEmittable());
        melee.SendMessage("OnTriggerEnter", enemy.collider);
        melee.SendMessage("OnTriggerEnter", boss.collider);
        Assert.True(melee.IsEmittable());

        melee.Emit();
        Engine.Frame();

        Assert.Equal(500 - (100 - 5), Fcs(enemy).hp);
        Assert.Equal(1500 - (100 - 15), Fcs(boss).hp);
        Assert.Equal(new Vector3(0, 0, 2.5f), enemy.transform.localPosition);
        Assert.False(Fcs(enemy).m_fsm.isRunning);
        Assert.Equal(new Vector3(0, 0, 1.5f), boss.transform.localPosition);
        Assert.Contains("snd_efx_swing", MasterAudio.playingSounds);
        Assert.NotEqual(player.transform.position + new Vector3(0, 10, -8), CameraMgr.inst.m_main_camera.transform.position);
        Assert.False(melee.IsEmittable());

        World.Wait(1f);
        Assert.True(melee.IsEmittable());
        Assert.True(Fcs(enemy).m_fsm.isRunning);
    }

    [Fact]
    public void TouchDamageIsATenthOfTheApAtLeastOneWithoutHitBack()
    {
        World.BootToStage();
        GameObject enemy = EnemyInFront();
        GameObject boss = EnemyInFront(40, CHAR_ROLE.Boss);
        SkillBase melee = Skill(Fcm.m_player);
        melee.SendMessage("OnTriggerEnter", enemy.collider);
        melee.SendMessage("OnTriggerEnter", boss.collider);

        melee.EmitByUserTouch();

        Assert.Equal(500 - (10 - 5), Fcs(enemy).hp);
        Assert.Equal(1500 - 1, Fcs(boss).hp);
        Assert.Equal(new Vector3(0, 0, 1.5f), enemy.transform.localPosition);
    }

    [Fact]
    public void RangedHealAndCallSkillsActOnTheirTargets()
    {
        World.BootToStage();
        foreach (GameObject go in Fcm.m_l_active_enemies.ToArray()) Fcm.DestroyCharacter(go);
        GameObject player = Fcm.m_player;
        GameObject archer = Fcm.CreateCharacter(31, 1, new Vector3(0, 0, 3), Quaternion.Euler(0, 180, 0), CHAR_ROLE.Enemy, string.Empty);
        SkillBase ranged = Skill(archer);
        ranged.SendMessage("OnTriggerEnter", player.collider);
        ranged.Emit();
        GameObject ball = ProjectileMgr.inst.m_l_active_projectiles[0];
        ball.SendMessage("OnTriggerEnter", player.collider);
        Assert.Equal(1000 - (40 - 10), Fcs(player).hp);
        Assert.False(Fcs(player).m_fsm.isRunning);

        GameObject priest = Fcm.CreateCharacterWithSide(43, 1, Vector3.zero, Quaternion.identity, CHAR_SIDE.Ally, string.Empty);
        SkillBase heal = Skill(priest);
        heal.SendMessage("OnTriggerEnter", player.collider);
        heal.Emit();
        Assert.Equal(1000 - 30 + 15, Fcs(player).hp);

        GameObject shaman = Fcm.CreateCharacter(32, 1, new Vector3(0, 0, 2), Quaternion.identity, CHAR_ROLE.Enemy, string.Empty);
        SkillBase call = Skill(shaman, 1);
        call.SendMessage("OnTriggerEnter", player.collider);
        int n_before = Fcm.m_l_active_enemies.Count;
        call.Emit();
        Assert.Equal(n_before + 1, Fcm.m_l_active_enemies.Count);
        Assert.Equal(new Vector3(0, 0, 3), Fcm.m_l_active_enemies[n_before].transform.localPosition);

        call.m_b_iscooled = true;
        Assert.True(call.IsEmittable());
        while (Fcm.GetAliveSameSideCharCnt(CHAR_SIDE.Enemy) < 10) EnemyInFront();
        Assert.False(call.IsEmittable());
    }

    [Fact]
    public void ProjectilesFlyHitTheOtherSideOnceAndReturnToThePool()
    {
        World.BootToStage();
        GameObject player = Fcm.m_player;
        GameObject enemy = EnemyInFront();
        List<GameObject> l_hits = new List<GameObject>();
        GameObject ball = ProjectileMgr.inst.LaunchProjectile("projectile_energy_ball", Vector3.forward, player, null, l_hits.Add, 1f);
        Assert.Equal(new Vector3(0, 0.5f, 1f), ball.transform.position);
        Engine.Frame();
        Assert.Equal(new Vector3(0, 0.5f, 1.5f), ball.transform.position);

        ball.SendMessage("OnTriggerEnter", Fcm.m_player.collider);
        Assert.Empty(l_hits);
        ball.SendMessage("OnCollisionEnter", new Collision(enemy));
        Assert.Equal(new[] { enemy }, l_hits.ToArray());
        Assert.False(ball.activeSelf);
        Assert.Contains("eff_explosion_with_crack", EffectMgr.inst.m_l_active_effects.ConvertAll(x => x.name));
        ProjectileMgr.inst.DestroyProjectile(ball);
        Assert.Empty(ProjectileMgr.inst.m_l_active_projectiles);
        // Reused from the pool, it lives its own 5 s, not the rest of the first launch's 1 s.
        Assert.Same(ball, ProjectileMgr.inst.LaunchProjectile("projectile_energy_ball", Vector3.forward, player));

        GameObject arc = ProjectileMgr.inst.LaunchProjectile("projectile_arc_ball", Vector3.forward, player);
        Assert.Equal(new Vector3(0, 0.5f, 1f) * 1000f * 0.02f, arc.rigidbody.velocity);
        GameObject cube = ProjectileMgr.inst.LaunchProjectile("projectile_cube", Vector3.forward, player, null, null, 1f);
        Assert.Equal(Vector3.forward * 1000f * 0.02f, cube.rigidbody.velocity);
        World.Wait(1.1f);
        Assert.False(cube.activeSelf);
        Assert.True(arc.activeSelf && ball.activeSelf);
        ProjectileMgr.inst.Close();
        Assert.False(arc.activeSelf || ball.activeSelf);
        Assert.Empty(ProjectileMgr.inst.m_l_active_projectiles);
    }

    [Fact]
    public void ThePlayersDeathLosesTheStageOnce()
    {
        StageState stage = World.BootToStage();
        Fcs(Fcm.m_player).hp = 0;
        KillAll(Fcm.m_l_active_enemies);
        Assert.Equal(StageState.BATTLE_RESULT.LOSE, stage.m_battle_result);
        Assert.False(World.Shown("btn_pause"));

        World.Wait(1.1f);
        Assert.Empty(Fcm.m_l_active_enemies);
        Assert.Equal("panel_revive_choose", World.Panels());
        World.Tap("panel_revive_choose", "OnBtnHome");
        Assert.Equal(GAME_STATE_TYPE.LobbyState, GameStateMgr.inst.CurState);
    }

    [Fact]
    public void TheLastEnemysDeathWinsAndContinueEntersTheNextStageWithItsReward()
    {
        StageState stage = World.BootToStage();
        GlobalApp.inst.m_n_cur_reward_gold = 5;
        KillAll(Fcm.m_l_active_enemies);
        Assert.Equal(StageState.BATTLE_RESULT.WIN, stage.m_battle_result);
        Assert.Equal(1, GlobalApp.inst.userBestStageNum);
        Assert.Contains("item_wealth_gold", ItemMgr.inst.m_l_active_items.ConvertAll(x => x.name));
        Fcs(Fcm.m_player).hp = 0;
        Assert.Equal(StageState.BATTLE_RESULT.WIN, stage.m_battle_result);

        World.Wait(5.1f);
        Assert.Equal("Continue? You get 10 gold more.", World.Labels("lbl_msg"));
        World.Tap("popup_dlg", "OnBtnYes");
        World.Wait(1.5f);

        Assert.Equal(GAME_STATE_TYPE.StageState, GameStateMgr.inst.CurState);
        Assert.Equal(2, (int)GlobalApp.inst.m_n_cur_stage_number);
        Assert.Equal(15, (int)GlobalApp.inst.m_n_cur_reward_gold);
        Assert.Equal("15", World.Labels("lbl_reward_gold"));
        Assert.Equal(StageState.BATTLE_RESULT.NONE, stage.m_battle_result);

        GlobalApp.inst.userBestStageNum = 6;
        KillAll(Fcm.m_l_active_enemies);
        Assert.Equal(6, GlobalApp.inst.userBestStageNum);
        World.Wait(5.1f);
        World.Tap("popup_dlg", "OnBtnNo");
        World.Wait(0.5f);
        Assert.Equal("panel_stage_result", World.Panels());
        Assert.Equal(15, (int)GlobalApp.inst.m_n_cur_reward_gold);

        // The result pays the run's reward; the next run starts with none shown.
        int n_gold = GlobalApp.inst.GetOwnClassItemValue(ITEM_ID.Wealth_Gold);
        World.Tap("panel_stage_result", "OnBtnHome");
        Assert.Equal(n_gold + 15, GlobalApp.inst.GetOwnClassItemValue(ITEM_ID.Wealth_Gold));
        World.Tap("panel_lobby_home", "OnBtnStart");
        World.Wait(1f);
        Assert.Equal("0", World.Labels("lbl_reward_gold"));
    }

    [Fact]
    public void WinningTheLastBossStageEndsTheRunWithoutAContinue()
    {
        World.BootToStage(9);
        KillAll(Fcm.m_l_active_enemies);
        World.Wait(5.1f);

        Assert.True(GlobalApp.inst.winLastBossStage);
        Assert.Equal("panel_stage_result", World.Panels());
    }

    [Fact]
    public void LeavingTheStageDestroysTheMapThenTheNavMeshAndThePoolsInactives()
    {
        World.BootToStage();
        GameObject map = MapMgr.inst.m_field_map, nav = NavMeshMgr.inst.m_nav_mesh, knight = Fcm.m_l_active_enemies[0];

        GameStateMgr.inst.BackwardState(true);
        Engine.Frame();
        Assert.True(map == null && knight == null);
        Assert.True(nav != null);
        Engine.Frame();
        Assert.True(nav == null);
        Assert.Empty(GameObjectPoolMgr.inst.m_l_deactives);
    }
}
