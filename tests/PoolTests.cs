/*
 * Tests GameObjectPoolMgr and the managers and components that depend on it. Pool objects are
 * spawned under a parent, returned under the pool after a delay, reused by name, preloaded,
 * unloaded by name prefix and cleared. Other tests cover ResourcesAssetMgr caching, SoundMgr fades
 * and delayed sounds, effects, and small components stepped with Engine.Frame and World.Wait. A
 * despawned object stays alive and inactive, so Assert.Same can show it coming back. Destroy,
 * UnLoad and ClearAll end objects, which shows through Unity's == null.
 */
using System.Collections.Generic;
using System.Linq;
using NodeCanvas.StateMachines;
using UnityEngine;
using Xunit;

public class PoolTests
{
    static GameObjectPoolMgr Pool { get { return GameObjectPoolMgr.inst; } }

    [Fact]
    public void PoolSpawnsUnderTheParentDespawnsAfterTheDelayAndReuses()
    {
        World.Boot();
        Transform parent = new GameObject("parent").transform;
        parent.position = new Vector3(10, 0, 0);

        // The position is given in the parent's space: a parent at x 10 plus (1,2,3) gives the
        // world position (11,2,3).
        GameObject go = Pool.Spawn("cha_enemy_knight", new Vector3(1, 2, 3), Quaternion.identity, parent);
        Assert.Equal("cha_enemy_knight", go.name);
        Assert.Same(parent, go.transform.parent);
        Assert.Equal(new Vector3(11, 2, 3), go.transform.position);

        // With a 0.25 s delay the object is still active at 0.125 s. By 0.375 s it is inactive and
        // parented to the pool.
        Pool.Despawn(go, 0.25f);
        World.Wait(0.125f);
        Assert.True(go.activeSelf);
        World.Wait(0.25f);
        Assert.False(go.activeSelf);
        Assert.Same(Pool.transform, go.transform.parent);

        // Spawning the same name returns the same object, reactivated and placed at 10 plus
        // (1,1,1).
        Assert.Same(go, Pool.Spawn("cha_enemy_knight", Vector3.one, Quaternion.identity, parent));
        Assert.True(go.activeSelf);
        Assert.Equal(new Vector3(11, 1, 1), go.transform.position);
    }

    [Fact]
    public void PoolPreloadsCreatesDestroysAndUnloads()
    {
        World.Boot();
        // PreLoad leaves two inactive eff_hit copies in the deactive list, and the next spawn
        // takes one of them.
        Pool.PreLoad("eff_hit", 2);
        List<GameObject> hits = Pool.m_l_deactives.FindAll(x => x.name == "eff_hit");
        Assert.Equal(2, hits.Count);
        Assert.Contains(Pool.Spawn("eff_hit", Vector3.zero, Quaternion.identity), hits);
        GameObject knight = Pool.Spawn("cha_enemy_knight", Vector3.zero, Quaternion.identity);

        // UnLoad with the eff_ prefix destroys those copies after a frame and drops their prefab
        // entry. The knight does not match the prefix, so it keeps both its object and its prefab.
        Pool.UnLoad("eff_");
        Engine.Frame();
        Assert.All(hits, x => Assert.True(x == null));
        Assert.False(Pool.m_d_prefabs.ContainsKey("eff_hit"));
        Assert.True(knight != null && Pool.m_d_prefabs.ContainsKey("cha_enemy_knight"));


        Transform parent = new GameObject("parent").transform;
        // Create with false builds an inactive object under the parent that is not in the active
        // list. A delayed Destroy removes it only after 0.25 s.
        GameObject map = Pool.Create("map_1", Vector3.zero, Quaternion.identity, parent, false);
        Assert.Equal("map_1", map.name);
        Assert.Same(parent, map.transform.parent);
        Assert.False(map.activeSelf);
        Assert.DoesNotContain(map, Pool.m_l_actives);
        Pool.Destroy(map, 0.25f);
        World.Wait(0.125f);
        Assert.True(map != null);
        World.Wait(0.25f);
        Assert.True(map == null);

        GameObject spark = Pool.Spawn("eff_blue_ring_spark", Vector3.zero, Quaternion.identity);
        // ClearAll ends even a spawned, active object and empties both the active list and the
        // prefab table.
        Pool.ClearAll();
        Engine.Frame();
        Assert.True(spark == null);
        Assert.Empty(Pool.m_l_actives);
        Assert.Empty(Pool.m_d_prefabs);
    }

    [Fact]
    public void PoolRulesReuseByNameKeepHudParentsCloseItemsAndRefuseMissingResources()
    {
        World.BootToStage();
        GameObject bolt = Pool.Spawn("eff_lightningBolt", Vector3.zero, Quaternion.identity);
        Pool.Despawn(bolt);
        // Reuse goes by name. A different name gets a new object and leaves the despawned bolt
        // inactive, and the bolt returns only for its own name.
        Assert.NotSame(bolt, Pool.Spawn("eff_explosion_with_crack", Vector3.zero, Quaternion.identity));
        Assert.False(bolt.activeSelf);
        Assert.Same(bolt, Pool.Spawn("eff_lightningBolt", Vector3.zero, Quaternion.identity));

        GameObject item = ItemMgr.inst.DropItem("item_wealth_gold", ITEM_ID.Wealth_Gold, 5, Vector3.zero, 0f);
        // The item's pooled HUD is parented to GuiMgr. Destroying the item strips its PickableItem
        // and returns it under the pool. The HUD is deactivated but stays under GuiMgr.
        GameObject hud = Pool.m_l_actives.Single(x => x.name == "hud_item_info" && x.GetComponent<UIFollowTarget>().target == item.transform);
        Assert.Same(GuiMgr.inst.transform, hud.transform.parent);
        ItemMgr.inst.DestoryItem(item);
        Assert.False(item.activeSelf);
        Assert.Null(item.GetComponent<PickableItem>());
        Assert.Same(Pool.transform, item.transform.parent);
        Assert.False(hud.activeSelf);
        Assert.Same(GuiMgr.inst.transform, hud.transform.parent);

        GameObject none = bolt;
        // none starts non-null, so Assert.Null shows that Create returned null for the missing
        // prefab while logging an error.
        string log = World.Output(() => none = Pool.Create("no_such_prefab", Vector3.zero, Quaternion.identity));
        Assert.Null(none);
        Assert.Contains("Error: There is no resource, name : no_such_prefab", log);
    }

    [Fact]
    public void ResourcesAssetMgrFromItsPrefabLoadsOnceUnloadsAndClears()
    {
        World.Boot();
        ResourcesAssetMgr ram = ResourcesAssetMgr.inst;
        Assert.Equal("resources_asset_mgr(Clone)", ram.name);

        // Get loads from Resources under ExportedAssets and caches the result, so a repeat returns
        // the same object. After Del, the next Get yields a different object. After ClearAll and a
        // further Del, Get still returns eff2.
        Object eff = ram.Get("eff_hit");
        Assert.Same(Resources.Load("ExportedAssets/eff_hit"), eff);
        Assert.Same(eff, ram.Get("eff_hit"));
        ram.Del("eff_hit");
        Object eff2 = ram.Get("eff_hit");
        Assert.True(eff2 != null && !ReferenceEquals(eff, eff2));
        ram.ClearAll();
        ram.Del("eff_hit");
        Assert.Same(eff2, ram.Get("eff_hit"));

        Object none = eff;
        string log = World.Output(() => none = ram.Get("no_such_asset"));
        Assert.Null(none);
        Assert.Contains("Error: Asset not loaded : no_such_asset", log);
    }

    [Fact]
    public void SoundMgrFadesToTheNextBgmAndPlaysADelayedSound()
    {
        World.Boot();
        SoundMgr snd = SoundMgr.inst;
        // With a 0.5 s fade, the intro clip is still playing at 0.25 s and the lobby clip by 0.75
        // s. After FadeOutBgm the volume is between 0.4 and 0.6 at 0.5 s and reaches 0 by 1.1 s.
        snd.PlayBgm("snd_bgm_lobby", 0.5f);
        World.Wait(0.25f);
        Assert.Equal("snd_bgm_intro", MasterAudio.playlistClip);
        World.Wait(0.5f);
        Assert.Equal("snd_bgm_lobby", MasterAudio.playlistClip);
        snd.FadeOutBgm();
        World.Wait(0.5f);
        Assert.InRange(MasterAudio.PlaylistsVolume, 0.4f, 0.6f);
        World.Wait(0.6f);
        Assert.Equal(0f, MasterAudio.PlaylistsVolume);

        // A sound with a 0.5 s delay is not playing right away but is playing by 0.6 s.
        snd.PlaySound("snd_d", 0.5f);
        Assert.DoesNotContain("snd_d", MasterAudio.playingSounds);
        World.Wait(0.6f);
        Assert.Contains("snd_d", MasterAudio.playingSounds);
    }

    [Fact]
    public void EffectReturnsToThePoolWhenItsParticlesOrItsLifeTimeEnd()
    {
        World.Boot();
        Transform parent = new GameObject("parent").transform;
        // With no life time set, the effect returns between 0.9 and 1.1 s, under the pool and out
        // of the active list.
        GameObject eff = EffectMgr.inst.PlayEffect("eff_hit", Vector3.up, parent);
        Assert.Same(parent, eff.transform.parent);
        World.Wait(0.9f);
        Assert.True(eff.activeSelf);
        World.Wait(0.2f);
        Assert.False(eff.activeSelf);
        Assert.Same(Pool.transform, eff.transform.parent);
        Assert.Empty(EffectMgr.inst.m_l_active_effects);

        // With f_life_time set to 0.25 on the reused instance, it returns by 0.375 s.
        eff.GetComponent<DespawnEffect>().f_life_time = 0.25f;
        Assert.Same(eff, EffectMgr.inst.PlayEffect("eff_hit", Vector3.zero, parent));
        World.Wait(0.125f);
        Assert.True(eff.activeSelf);
        World.Wait(0.25f);
        Assert.False(eff.activeSelf);
    }

    [Fact]
    public void ChangeColorPeriodicFlashesThePlayersRendererUntilItsDuration()
    {
        World.Boot();
        GameObject go = Pool.Spawn("cha_player", Vector3.zero, Quaternion.identity);
        ChangeColorPeriodic ccp = go.GetComponent<ChangeColorPeriodic>();
        Material mat = go.GetComponent<Renderer>().material;
        // Doit shows colorTo at 0.125 s and white at 0.25 s. After the 5 s wait the colour stays
        // white for five more frames.
        ccp.Doit();
        World.Wait(0.125f);
        Assert.Equal(ccp.colorTo, mat.color);
        World.Wait(0.125f);
        Assert.Equal(Color.white, mat.color);
        World.Wait(5f);
        for (int i = 0; i < 5; i++, Engine.Frame()) Assert.Equal(Color.white, mat.color);

        // On IPhonePlayer, Doit leaves the colour white. The platform is reset before the assert
        // so later code runs as Linux.
        Application.platform = RuntimePlatform.IPhonePlayer;
        ccp.Doit();
        World.Wait(0.125f);
        Application.platform = RuntimePlatform.LinuxPlayer;
        Assert.Equal(Color.white, mat.color);
    }

    [Fact]
    public void ActRotatorExampleRotatesSpeedTimesDeltaTimeOnEachAxis()
    {
        World.Boot();
        GameObject go = new GameObject("rotator");
        go.AddComponent<ActRotatorExample>().speed = 64f;
        Engine.Frame();
        Engine.Frame();
        // At speed 64, each of the two frames turns 2 degrees on every axis, which puts
        // Engine.Frame's delta time at 1/32 s.
        Quaternion step = Quaternion.Euler(2f, 2f, 2f);
        Assert.True(step * step == go.transform.rotation);
    }

    [Fact]
    public void AlbumnScrollItemAnimatesItsCharacterChildOnly()
    {
        World.Boot();
        GameObject item = new GameObject("sitem_albumn");
        GameObject cha = Pool.Spawn("cha_player", Vector3.zero, Quaternion.identity, item.transform);
        cha.AddComponent<AlbumnCharacterSystem>();
        AlbumnScrollItem asi = item.AddComponent<AlbumnScrollItem>();

        GameObject item2 = new GameObject("sitem_albumn");
        GameObject knight = Pool.Spawn("cha_enemy_knight", Vector3.zero, Quaternion.identity, item2.transform);
        GameObject other = Pool.Spawn("cha_player", Vector3.zero, Quaternion.identity, item2.transform);
        other.name = "mdl_player";
        other.AddComponent<AlbumnCharacterSystem>();
        AlbumnScrollItem asi2 = item2.AddComponent<AlbumnScrollItem>();
        Engine.Frame();

        // Only the character child with AlbumnCharacterSystem under asi plays victory. In item2,
        // neither the knight, which lacks that component, nor the copy renamed mdl_player plays
        // attack.
        asi.DoCharAnimate(ANIM_TYPE.victory);
        Assert.True(cha.animation.IsPlaying("victory"));
        asi2.DoCharAnimate(ANIM_TYPE.attack);
        Assert.False(knight.animation.isPlaying || other.animation.isPlaying);
    }

    [Fact]
    public void SpawnMgrSpawnsAKnightUnderTheFieldMapAtItsEnemyPoint()
    {
        World.BootToStage();
        Transform map = MapMgr.inst.m_field_map.transform;
        // The children listed before the spawn let the single new child be picked out afterwards.
        // It must be an active knight at local (2,0,3) on the field map.
        List<Transform> before = map.Cast<Transform>().ToList();
        SpawnMgr.inst.m_v_enemy_spawn_pos = new Vector3(2, 0, 3);
        SpawnMgr.inst.SpawnEnemyCharacter();

        Transform knight = map.Cast<Transform>().Single(t => !before.Contains(t));
        Assert.Equal("cha_enemy_knight", knight.name);
        Assert.Equal(new Vector3(2, 0, 3), knight.localPosition);
        Assert.True(knight.gameObject.activeInHierarchy);
    }

    [Fact]
    public void FsmMgrCreatesAnFsmForItsAgentAndDestroysIt()
    {
        World.Boot();
        Transform a = new GameObject("a").transform;
        // CreateFsm names the FSM after its asset and binds the transform as its agent. DestroyFsm
        // on its object leaves it destroyed within 0.1 s.
        FSM fa = FsmMgr.inst.CreateFsm(a, "fsm_field_character");
        Assert.Equal("fsm_field_character", fa.name);
        Assert.Same(a, fa.agent);
        Assert.Contains(fa, Object.FindObjectsOfType<FSM>());

        FsmMgr.inst.DestroyFsm(fa.gameObject);
        World.Wait(0.1f);
        Assert.True(fa == null);
    }
}
