/*
 * Plays out the life of an item in a stage. DropItem puts it on the field map with a HUD that pops
 * in. A touch by a live player, or the three-second timer, picks it up. Pickup then either starts
 * a flying icon that credits the owned count when it lands, credits at once with a notice, or
 * opens a prompt panel that stops every FSM. Consume items are used through the battle panel and
 * judged by their effect on hp, allies and enemies. The static helpers read the managers' lists
 * directly.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>Items in a running stage: drop, pickup, flying icon, prompts, consume items.</summary>
public class ItemTests
{
    static GameObject Player { get { return FieldCharacterMgr.inst.m_player; } }
    static List<GameObject> Enemies { get { return FieldCharacterMgr.inst.m_l_active_enemies; } }
    static FieldCharacterSystem Fcs(GameObject go) { return go.GetComponent<FieldCharacterSystem>(); }
    static bool Tracked(GameObject go) { return ItemMgr.inst.m_l_active_items.Contains(go); }
    static int Own(ITEM_ID id) { return GlobalApp.inst.GetOwnClassItemValue(id); }
    static int Sounds(string snd) { return MasterAudio.playingSounds.FindAll(x => x == snd).Count; }
    /// <summary>
    /// Counts transforms with exactly this name that are active in the hierarchy across the scene,
    /// so inactive pooled copies are not counted.
    /// </summary>
    static int Active(string name) { return System.Array.FindAll(Object.FindObjectsOfType<Transform>(), t => t.name == name && t.gameObject.activeInHierarchy).Length; }

    /// <summary>
    /// Drops at local (2,0,2) on the field map. The duration defaults to 0, which the auto-pickup
    /// tests run with.
    /// </summary>
    static GameObject Drop(ITEM_ID id, int n, string prf = "item_wealth_gold", float dur = 0f)
    {
        return ItemMgr.inst.DropItem(prf, id, n, new Vector3(2, 0, 2), dur);
    }

    /// <summary>
    /// Sends OnTriggerEnter with the given collider to the item's trigger child, as a physics
    /// contact would. It then runs one frame so that the pickup's effects are in place before the
    /// asserts.
    /// </summary>
    static void Touch(GameObject item, GameObject who)
    {
        item.transform.FindChild("trigger").gameObject.SendMessage("OnTriggerEnter", who.collider);
        Engine.Frame();
    }

    /// <summary>
    /// Matches the active UIFollowTarget whose target is the item. It returns null once the HUD is
    /// deactivated, so tests that check the HUD after a pickup fetch it first.
    /// </summary>
    static GameObject Hud(GameObject item)
    {
        foreach (UIFollowTarget f in Object.FindObjectsOfType<UIFollowTarget>())
        {
            if (f.target == item.transform && f.gameObject.activeInHierarchy) return f.gameObject;
        }
        return null;
    }

    /// <summary>
    /// Reads the count label of the bar slot named slot_ followed by the lowercased enum name.
    /// </summary>
    static string Slot(ITEM_ID id)
    {
        return GameObject.Find("slot_" + id.ToString().ToLower()).FindRecursively("lbl_count").GetComponent<UILabel>().text;
    }

    /// <summary>
    /// Grants n_own of the item before tapping, so one can be consumed. Callers expect n_own minus
    /// one to remain afterwards.
    /// </summary>
    static void Use(ITEM_ID id, int n_own)
    {
        GlobalApp.inst.AddOwnClassItemValue(id, n_own);
        World.Tap("panel_stage_battle", "OnBtnUseItem", id);
    }

    [Fact]
    public void DropItemSpawnsAPoppingItemWithItsHud()
    {
        World.BootToStage();
        int n_xylo = Sounds("snd_gui_xylo");

        // Dropped with 7 gold and a 1 s duration. The asserted local position (2,1,3) is one unit
        // above the requested point, and the rigidbody must be moving upward and spinning.
        GameObject go = ItemMgr.inst.DropItem("item_wealth_gold", ITEM_ID.Wealth_Gold, 7, new Vector3(2, 0, 3), 1f);

        Assert.Same(MapMgr.inst.m_field_map.transform, go.transform.parent);
        Assert.Equal(new Vector3(2, 1, 3), go.transform.localPosition);
        Assert.True(Tracked(go));
        Assert.True(go.rigidbody.velocity.y > 0f && go.rigidbody.angularVelocity != Vector3.zero);
        Assert.Equal(n_xylo + 1, Sounds("snd_gui_xylo"));
        GameObject hud = Hud(go);
        Assert.Equal("icon_item_wealth_gold", hud.FindRecursively("spr_item").GetComponent<UISprite>().spriteName);
        Assert.Equal("7", hud.FindRecursively("lbl_count").GetComponent<UILabel>().text);
        // The HUD starts at zero scale and is at full scale on the item by 0.6 s. By 1.1 s the 1 s
        // duration has passed, and the item and its HUD are both gone.
        Assert.Equal(Vector3.zero, hud.transform.localScale);

        World.Wait(0.6f);
        Assert.Equal(Vector3.one, hud.transform.localScale);
        Assert.Equal(go.transform.position, hud.transform.position);

        World.Wait(0.5f);
        Assert.False(go.activeSelf);
        Assert.False(hud.activeSelf);
        Assert.False(Tracked(go));
    }

    [Fact]
    public void DestoryItemOnceAndCloseReturnsAll()
    {
        World.BootToStage();
        GameObject a = Drop(ITEM_ID.Wealth_Gold, 1), b = Drop(ITEM_ID.Wealth_Gold, 2), c = Drop(ITEM_ID.Wealth_Gold, 3);

        ItemMgr.inst.DestoryItem(a);
        Assert.False(a.activeSelf);
        Assert.False(Tracked(a));
        // A second DestoryItem on an already returned item only writes a log message.
        Assert.Contains("Already item was destoried", World.Output(() => ItemMgr.inst.DestoryItem(a)));

        // Close returns the two remaining items and their HUDs, leaving the tracked list empty.
        ItemMgr.inst.Close();
        Assert.Empty(ItemMgr.inst.m_l_active_items);
        Assert.False(b.activeSelf || c.activeSelf);
        Assert.Equal(0, Active("hud_item_info"));
    }

    [Fact]
    public void TouchPicksUpOnlyForALivePlayer()
    {
        World.BootToStage();
        GameObject go = Drop(ITEM_ID.Wealth_Gold, 5);
        int n_snd = Sounds("snd_gui_screamer");

        GameObject player = Player;
        // Neither an enemy's touch nor a touch by a player at 0 hp picks the item up: it stays
        // tracked and no icon flies.
        Touch(go, Enemies[0]);
        Fcs(player).hp = 0;
        Touch(go, player);
        Assert.True(Tracked(go));
        Assert.Empty(FlyingItemIconMgr.inst.m_l_actives);

        Fcs(player).hp = 1;
        // The HUD is fetched while it is still active, because Hud finds no inactive ones.
        GameObject hud = Hud(go);
        Touch(go, player);
        Assert.False(Tracked(go));
        Assert.False(go.activeSelf);
        Assert.False(hud.activeSelf);
        Assert.Equal(n_snd + 1, Sounds("snd_gui_screamer"));
        Assert.Single(FlyingItemIconMgr.inst.m_l_actives);
    }

    [Fact]
    public void FlyingIconFliesToTheBarSlotAndCreditsOnce()
    {
        World.BootToStage();
        GameObject go = Drop(ITEM_ID.Wealth_Gold, 5);
        // One frame lets the HUD sprite settle. Its position is then the icon's expected starting
        // point.
        Engine.Frame();
        Vector3 v_src = Hud(go).FindRecursively("spr_item").transform.position;

        // The trigger is sent without Touch's extra frame so that the icon is seen at its start.
        // Nothing is credited yet: the owned count and the slot both stay 0 until landing.
        go.transform.FindChild("trigger").gameObject.SendMessage("OnTriggerEnter", Player.collider);
        GameObject icon = FlyingItemIconMgr.inst.m_l_actives[0];
        Assert.Equal(v_src, icon.transform.position);
        Assert.Equal("icon_item_wealth_gold", icon.GetComponent<UISprite>().spriteName);
        Assert.Equal(0, Own(ITEM_ID.Wealth_Gold));
        Assert.Equal("0", Slot(ITEM_ID.Wealth_Gold));

        // By 1.1 s the icon has reached the bar slot, the 5 gold is credited once, and the icon
        // object is destroyed, as Unity's == null shows.
        World.Wait(1.1f);
        Assert.Equal(GuiMgr.inst.GetItemBarPosition(ITEM_ID.Wealth_Gold), icon.transform.position);
        Assert.Equal(5, Own(ITEM_ID.Wealth_Gold));
        Assert.Equal("5", Slot(ITEM_ID.Wealth_Gold));
        Assert.Empty(FlyingItemIconMgr.inst.m_l_actives);
        Assert.True(icon == null);
    }

    [Fact]
    public void EquipItemIsOwnedWithANoticeOfItsLevel()
    {
        // With BootToStage(2) the sword's notice is expected to read Lv.3. An equip item flies no
        // icon.
        World.BootToStage(2);
        GameObject go = Drop(ITEM_ID.Equip_Sword, 1);

        Touch(go, Player);

        Assert.Contains("Sword Lv.3", World.Labels("hud_notice"));
        Assert.Empty(FlyingItemIconMgr.inst.m_l_actives);
        Assert.False(Tracked(go));
    }

    /// <summary>
    /// Each prompt item pushes its panel over the battle panel with only the named tab active. The
    /// store also shows exactly one of its three currency tabs, while the inventory panel shows
    /// none. Every FSM stops while the panel is open and runs again after Home.
    /// </summary>
    [Theory]
    [InlineData(ITEM_ID.Prompt_Cart, "item_prompt_cart", "panel_store", "tbv_gold")]
    [InlineData(ITEM_ID.Prompt_Gamble, "item_prompt_gamble", "panel_store", "tbv_cash")]
    [InlineData(ITEM_ID.Prompt_Inventory, "item_prompt_inventory", "panel_item", "tbv_consume")]
    public void PromptPushesItsPanelWithFsmsStoppedAndItsHomeResumesTheBattle(ITEM_ID id, string prf, string panel, string tab)
    {
        World.BootToStage();
        GameObject go = Drop(id, 1, prf);

        Touch(go, Player);

        Assert.Equal("panel_stage_battle " + panel, World.Panels());
        Assert.Equal(1, Active(tab));
        Assert.Equal(panel == "panel_store" ? 1 : 0, Active("tbv_cash") + Active("tbv_diamond") + Active("tbv_gold"));
        Assert.All(Enemies, e => Assert.False(Fcs(e).m_fsm.isRunning));
        Assert.False(Fcs(Player).m_fsm.isRunning);
        Assert.False(Tracked(go));

        World.Tap(panel, "OnBtnHome");
        Assert.Equal("panel_stage_battle", World.Panels());
        Assert.All(Enemies, e => Assert.True(Fcs(e).m_fsm.isRunning));
        Assert.True(Fcs(Player).m_fsm.isRunning);
    }

    [Fact]
    public void ItemIsPickedUpByItselfAfterThreeSeconds()
    {
        World.BootToStage();
        GameObject go = Drop(ITEM_ID.Wealth_Gold, 4);

        // 2.9 s is just before the three-second auto pickup and 3.1 s just after. The icon then
        // needs a further 1.1 s to credit the 4 gold.
        World.Wait(2.9f);
        Assert.True(Tracked(go));
        World.Wait(0.2f);
        Assert.False(Tracked(go));
        Assert.Single(FlyingItemIconMgr.inst.m_l_actives);
        World.Wait(1.1f);
        Assert.Equal(4, Own(ITEM_ID.Wealth_Gold));
    }

    [Fact]
    public void ItemFallenBelowThePlayerIsRemoved()
    {
        World.BootToStage();
        // An item dropped at y -4 is gone after a single frame, HUD included, with nothing
        // credited. The rule test below keeps one dropped at -3.
        GameObject go = ItemMgr.inst.DropItem("item_wealth_gold", ITEM_ID.Wealth_Gold, 1, new Vector3(2, -4, 2), 0f);
        GameObject hud = Hud(go);

        Engine.Frame();

        Assert.False(Tracked(go));
        Assert.False(go.activeSelf);
        Assert.False(hud.activeSelf);
        Assert.Equal(0, Own(ITEM_ID.Wealth_Gold));
    }

    [Fact]
    public void HeartHealsThePlayer()
    {
        World.BootToStage();
        // One of two hearts raises hp from 100 to between 550 and 650, leaving one heart both
        // owned and shown on the slot.
        Fcs(Player).hp = 100;

        Use(ITEM_ID.Consume_Heart, 2);

        Assert.InRange(Fcs(Player).hp, 100 + 450, 100 + 550);
        Assert.Equal(1, Own(ITEM_ID.Consume_Heart));
        Assert.Equal("1", Slot(ITEM_ID.Consume_Heart));
    }

    [Fact]
    public void LimeheartHealsEveryAlly()
    {
        World.BootToStage();
        // Character id 43 at level 1 on the ally side is the priest that Callpriest also spawns.
        // It and the player both start at 50 hp and must end on the same healed value.
        GameObject priest = FieldCharacterMgr.inst.CreateCharacterWithSide(43, 1, Vector3.zero, Quaternion.identity, CHAR_SIDE.Ally, "");
        Fcs(Player).hp = 50;
        Fcs(priest).hp = 50;

        Use(ITEM_ID.Consume_Limeheart, 1);

        Assert.InRange(Fcs(Player).hp, 50 + 450, 50 + 550);
        Assert.Equal(Fcs(Player).hp, Fcs(priest).hp);
        Assert.Equal(0, Own(ITEM_ID.Consume_Limeheart));
    }

    [Fact]
    public void LightningStrikesTheEnemiesInView()
    {
        World.BootToStage();
        // Every enemy starts inside the camera frustum. Each must lose the same amount, in the
        // asserted 175 to 215 range, and have its FSM stopped. Each also gets its own bolt and
        // explosion sound, an effect 1.5 above its starting point, and a push of about one unit.
        Assert.All(Enemies, e => Assert.True(CameraMgr.inst.IsInsideMainCameraFrustum(e.transform.position)));
        Vector3 v0 = Enemies[0].transform.position;

        Use(ITEM_ID.Consume_Lightning, 1);

        int n_lost = Fcs(Enemies[0]).m_n_hp_max - Fcs(Enemies[0]).hp;
        Assert.InRange(n_lost, 180 - 5, 220 - 5);
        Assert.All(Enemies, e => Assert.Equal(n_lost, Fcs(e).m_n_hp_max - Fcs(e).hp));
        Assert.All(Enemies, e => Assert.False(Fcs(e).m_fsm.isRunning));
        Assert.Equal(Enemies.Count, Active("eff_lightningBolt"));
        Assert.Contains(v0 + Vector3.up * 1.5f, System.Array.ConvertAll(Object.FindObjectsOfType<DespawnEffect>(), d => d.transform.position));
        Assert.Equal(Enemies.Count, Sounds("snd_efx_explosion_medium_debris_stereo"));
        Assert.Equal(1f, Vector3.Distance(v0, Enemies[0].transform.position), 3);

        // The enemies' FSMs run again after 2.1 s.
        World.Wait(2.1f);
        Assert.All(Enemies, e => Assert.True(Fcs(e).m_fsm.isRunning));
    }

    [Fact]
    public void CallpriestSpawnsAnAllyPriestUnlessThePlayerIsDead()
    {
        World.BootToStage();
        int n_allies = FieldCharacterMgr.inst.m_l_active_aliies.Count;

        // Two priests are owned so that one is left. The new ally is the last entry in the list:
        // id 43, level 1, within one unit of the player.
        Use(ITEM_ID.Consume_Callpriest, 2);

        List<GameObject> allies = FieldCharacterMgr.inst.m_l_active_aliies;
        Assert.Equal(n_allies + 1, allies.Count);
        GameObject priest = allies[allies.Count - 1];
        Assert.Equal(43, Fcs(priest).m_n_char_id);
        Assert.Equal(1, Fcs(priest).m_n_level);
        Assert.Equal(CHAR_SIDE.Ally, Fcs(priest).charSide);
        Assert.True(Vector3.Distance(Player.transform.position, priest.transform.position) <= 1f);

        // With the player destroyed, the same button is tapped again and the live ally list must
        // be back at its starting count.
        FieldCharacterMgr.inst.DestroyCharacter(Player);
        World.Tap("panel_stage_battle", "OnBtnUseItem", ITEM_ID.Consume_Callpriest);
        Assert.Equal(n_allies, allies.Count);
    }

    [Fact]
    public void ConsumeItemDescsShowTheirLevelScaledValues()
    {
        World.BootToStage();
        // Levels are written straight into the level table. At these levels the heart reads 1000,
        // lightning 600 and the priest level 5, while Limeheart, left unset, reads 500.
        GlobalApp.inst.m_d_class_item_levels[ITEM_ID.Consume_Heart] = 11;
        GlobalApp.inst.m_d_class_item_levels[ITEM_ID.Consume_Lightning] = 21;
        GlobalApp.inst.m_d_class_item_levels[ITEM_ID.Consume_Callpriest] = 5;

        Assert.Equal("Heals the hero by 1000.", ConsumeItemUseHandleHeart.GetItemDesc());
        Assert.Equal("Heals every ally by 500.", ConsumeItemUseHandleLimeheart.GetItemDesc());
        Assert.Equal("Strikes every enemy in sight for 600.", ConsumeItemUseHandleLightning.GetItemDesc());
        Assert.Equal("Calls a priest of level 5.", ConsumeItemUseHandleCallpriest.GetItemDesc());
    }

    // ---- rules ----

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void FlyingIconCreditsOnceWhetherItLandsOrTheManagerCloses(bool b_land_first)
    {
        // The icon either lands before Close or is still flying when Close runs. In both cases the
        // three hearts are credited exactly once and no flying sprite stays active.
        World.BootToStage();
        Touch(Drop(ITEM_ID.Consume_Heart, 3), Player);

        if (b_land_first) World.Wait(1.1f);
        FlyingItemIconMgr.inst.Close();
        World.Wait(1.1f);

        Assert.Equal(3, Own(ITEM_ID.Consume_Heart));
        Assert.Equal("3", Slot(ITEM_ID.Consume_Heart));
        Assert.Equal(0, Active("spr_flying_icon"));
    }

    [Fact]
    public void ItemWithNoBarSlotIsCreditedAtOnceWithANotice()
    {
        World.BootToStage();

        // Bluestar is credited at once with a notice and no flying icon.
        Touch(Drop(ITEM_ID.Wealth_Bluestar, 2), Player);

        Assert.Equal(2, Own(ITEM_ID.Wealth_Bluestar));
        Assert.Contains("Bluestar Lv.1", World.Labels("hud_notice"));
        Assert.Empty(FlyingItemIconMgr.inst.m_l_actives);
    }

    /// <summary>
    /// After 3.1 s, consume and equip items have been picked up but the prompt item is still there,
    /// and no panel has opened.
    /// </summary>
    [Theory]
    [InlineData(ITEM_ID.Consume_Lightning, true)]
    [InlineData(ITEM_ID.Equip_Sword, true)]
    [InlineData(ITEM_ID.Prompt_Inventory, false)]
    public void AutoPickupTakesOnlyNonPromptItems(ITEM_ID id, bool b_picked)
    {
        World.BootToStage();
        GameObject go = Drop(id, 1);

        World.Wait(3.1f);

        Assert.Equal(b_picked, !Tracked(go));
        Assert.Equal("panel_stage_battle", World.Panels());
    }

    /// <summary>
    /// An item at -3 with a player present, or at -10 with no player at all, must still be tracked
    /// after half a second, with no exception logged.
    /// </summary>
    [Theory]
    [InlineData(-3f, true)]
    [InlineData(-10f, false)]
    public void ItemIsKeptWhileNotMoreThanTwoBelowAPlayer(float f_below, bool b_player)
    {
        World.BootToStage();
        if (!b_player) FieldCharacterMgr.inst.DestroyCharacter(Player);
        GameObject go = ItemMgr.inst.DropItem("item_wealth_gold", ITEM_ID.Wealth_Gold, 1, new Vector3(2, f_below, 2), 0f);

        string log = World.Output(() => World.Wait(0.5f));

        Assert.True(Tracked(go));
        Assert.DoesNotContain("Exception", log);
    }

    [Fact]
    public void LightningSparesAnEnemyFarOutsideTheView()
    {
        World.BootToStage();
        GameObject far = Enemies[0];
        // At x 500 this enemy is outside the view. It keeps full hp and a running FSM while the
        // second enemy is struck, and one fewer bolt is active.
        far.transform.position = new Vector3(500, 0, 0);

        Use(ITEM_ID.Consume_Lightning, 1);

        Assert.Equal(Fcs(far).m_n_hp_max, Fcs(far).hp);
        Assert.True(Fcs(far).m_fsm.isRunning);
        Assert.True(Fcs(Enemies[1]).hp < Fcs(Enemies[1]).m_n_hp_max);
        Assert.Equal(Enemies.Count - 1, Active("eff_lightningBolt"));
    }
}
