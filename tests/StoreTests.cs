/*
 * Drives the store panel, the popup dialog stack and the video ad panel the way a player would,
 * through World's boot, tap and wait calls. Each test boots a fresh world, adds owned item values
 * through GlobalApp, opens a panel by tapping, and reads the results back as owned counts, label
 * texts and the list of active panels. The helpers OpenStore, Buy, Counts, BarCount, Ids and Dlg
 * turn that state into short strings so one assertion can check a whole row. The tests share
 * singletons such as GlobalApp.inst, GuiMgr.inst and PopupDlgMgr.inst, so they depend on World
 * turning off parallel test runs.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using SID = StorePanel.STORE_ITEM_ID;

public class StoreTests
{
    /// <summary>
    /// Reads the singleton on each use, so it always refers to the instance created by the latest
    /// boot.
    /// </summary>
    static GlobalApp App { get { return GlobalApp.inst; } }

    /// <summary>The lobby, owned values given, then the store tapped open on that tab.</summary>
    static StorePanel OpenStore(STORE_PANEL_TAB tab, int diamond = 0, int gold = 0, int heart = 0)
    {
        World.BootToLobby();
        // The values are added after the boot, so the counts each test asserts start from these
        // arguments; a default of 0 adds nothing.
        App.AddOwnClassItemValue(ITEM_ID.Wealth_Diamond, diamond);
        App.AddOwnClassItemValue(ITEM_ID.Wealth_Gold, gold);
        App.AddOwnClassItemValue(ITEM_ID.Consume_Heart, heart);
        // Set before the tap, because the store opens on whichever tab this names.
        GuiMgr.inst.SetStorePanelFirstTab(tab);
        World.Tap("panel_lobby_home", "OnBtnStore");
        return Object.FindObjectOfType<StorePanel>();
    }

    static List<StoreScrollItem> Offers(UIGrid grid)
    {
        List<StoreScrollItem> l = new List<StoreScrollItem>();
        // Takes the grid's direct children in transform order. The list keeps references, so a
        // child destroyed later compares equal to null under Unity's overloaded ==.
        foreach (Transform t in grid.transform) l.Add(t.GetComponent<StoreScrollItem>());
        return l;
    }

    /// <summary>The player taps the shown offer's buy button.</summary>
    static void Buy(SID id)
    {
        // Single throws on zero or several matches, and activeInHierarchy keeps only offers on the
        // shown tab, so the id must belong to the focused tab.
        StoreScrollItem item = Object.FindObjectsOfType<StoreScrollItem>().Single(s => s.m_store_item_id == id && s.gameObject.activeInHierarchy);
        item.gameObject.SendMessage("OnBtnBuy");
        // The frame lets the purchase's effects, such as popups, labels and the bar counts, update
        // before the test asserts.
        Engine.Frame();
    }

    static string Counts()
    {
        // Always in the order diamond, gold, bluestar, heart. For example, 12 diamonds and 300
        // gold with nothing else gives "12,300,0,0".
        return string.Join(",", new[] { ITEM_ID.Wealth_Diamond, ITEM_ID.Wealth_Gold, ITEM_ID.Wealth_Bluestar, ITEM_ID.Consume_Heart }.Select(i => App.GetOwnClassItemValue(i)));
    }

    static string BarCount(ITEM_ID id)
    {
        // The slot name is the lowercased enum name, so ITEM_ID.Wealth_Gold looks up
        // "slot_wealth_gold" and then its lbl_count label.
        return GuiMgr.inst.gameObject.FindRecursively("slot_" + id.ToString().ToLower()).FindRecursively("lbl_count").GetComponent<UILabel>().text;
    }

    static string Ids(UIGrid grid)
    {
        return string.Join(",", Offers(grid).Select(s => (int)s.m_store_item_id));
    }

    [Fact]
    public void StorePanelIsBuiltWithTheOffersAndOwnedValues()
    {
        StorePanel sp = OpenStore(STORE_PANEL_TAB.cash, diamond: 5, gold: 250, heart: 3);

        Assert.Equal("panel_store", World.Panels());
        // Id 6 is in none of the three grids.
        Assert.Equal("0,1,2,3,4,5", Ids(sp.m_grd_cash));
        Assert.Equal("7,8,9,10,11,12,13,14,15,16,17,18", Ids(sp.m_grd_diamond));
        Assert.Equal("19,20,21,22,23,24,25", Ids(sp.m_grd_gold));
        Assert.Equal("10|30|60|130|280|600", World.Labels("lbl_item_value"));
        Assert.Equal("1 Cash|3 Cash|5 Cash|10 Cash|20 Cash|40 Cash", World.Labels("lbl_cost"));
        Assert.Equal("5|5|5|5|5|5", World.Labels("lbl_own_value"));
        // On the diamond tab the first six offers show the owned gold (250) and the next six show
        // the owned bluestar (0).
        Assert.Equal("250,250,250,250,250,250,0,0,0,0,0,0", string.Join(",", Offers(sp.m_grd_diamond).Select(s => s.m_lbl_own_value.text)));
        // The first gold-tab offer shows the heart count.
        Assert.Equal("3", Offers(sp.m_grd_gold)[0].m_lbl_own_value.text);

        // Another showing: the gold tab is refilled with new offers, the other tabs are kept.
        List<StoreScrollItem> old_gold = Offers(sp.m_grd_gold), old_cash = Offers(sp.m_grd_cash);
        GuiMgr.inst.GotoPanel(GuiMgr.GAME_PANEL_TYPE.LobbyHome);
        GuiMgr.inst.GotoPanel(GuiMgr.GAME_PANEL_TYPE.Store);
        // The frame lets the destruction of the old gold offers take effect before the null
        // checks.
        Engine.Frame();
        Assert.Equal("19,20,21,22,23,24,25", Ids(sp.m_grd_gold));
        Assert.True(old_gold.All(s => s == null) && Offers(sp.m_grd_gold).All(s => s != null));
        Assert.Equal(old_cash, Offers(sp.m_grd_cash));
        // A second showing adds no duplicate diamond offers; the grid still has its 12 children.
        Assert.Equal(12, sp.m_grd_diamond.transform.childCount);
    }

    [Fact]
    public void FocusedTabViewIsShownAndItsToggleOn()
    {
        StorePanel sp = OpenStore(STORE_PANEL_TAB.gold);

        Assert.False(World.Shown("tbv_cash") || World.Shown("tbv_diamond"));
        Assert.True(World.Shown("tbv_gold"));
        // The toggles are ordered cash, diamond, gold.
        Assert.Equal("False,False,True", string.Join(",", sp.m_l_tbtns.Select(t => t.value)));
    }

    [Fact]
    public void TappingATabFocusesAndShowsItsView()
    {
        StorePanel sp = OpenStore(STORE_PANEL_TAB.cash);

        World.Tap("tbtn_diamond", "OnClick");
        Assert.Equal(STORE_PANEL_TAB.diamond, sp.m_focus_tab);
        Assert.True(World.Shown("tbv_diamond") && !World.Shown("tbv_cash"));

        World.Tap("tbtn_cash", "OnClick");
        Assert.True(World.Shown("tbv_cash") && !World.Shown("tbv_diamond"));
        Assert.Equal("True,False,False", string.Join(",", sp.m_l_tbtns.Select(t => t.value)));
    }

    [Fact]
    public void HomeGoesToLobbyHome()
    {
        OpenStore(STORE_PANEL_TAB.cash);

        World.Tap("panel_store", "OnBtnHome");

        Assert.Equal("panel_lobby_home", World.Panels());
    }

    [Fact]
    public void BuyingWithDiamondsPaysAndCredits()
    {
        OpenStore(STORE_PANEL_TAB.diamond, diamond: 25);

        Buy(SID.GOLD_2);
        Buy(SID.BLUESTAR_3);

        // GOLD_2 costs 3 diamonds for 300 gold, and BLUESTAR_3 costs 10 diamonds for 6 bluestar,
        // so 25 − 3 − 10 leaves 12.
        Assert.Equal("12,300,6,0", Counts());
        Assert.Equal("300", BarCount(ITEM_ID.Wealth_Gold));
        // Both halves of the diamond tab refresh after each purchase: six gold labels, then six
        // bluestar labels.
        Assert.Equal("300|300|300|300|300|300|6|6|6|6|6|6", World.Labels("lbl_own_value"));
    }

    [Fact]
    public void BuyingWithGoldPaysAndCredits()
    {
        OpenStore(STORE_PANEL_TAB.gold, gold: 200, heart: 2);

        Buy(SID.ITEM_HEART_1);

        // ITEM_HEART_1 costs 50 gold for one heart: 200 → 150 gold and 2 → 3 hearts.
        Assert.Equal("0,150,0,3", Counts());
        Assert.Equal("150", BarCount(ITEM_ID.Wealth_Gold));
        Assert.Equal("3", BarCount(ITEM_ID.Consume_Heart));
        Assert.StartsWith("3|", World.Labels("lbl_own_value"));
    }

    [Fact]
    public void BuyingWithCashUnpaidCreditsNothingAndSaysSo()
    {
        OpenStore(STORE_PANEL_TAB.cash);

        Buy(SID.DIAMOND_1);

        // With no paid answer from the app store, nothing is credited and a failure popup opens
        // over the store.
        Assert.Equal("0,0,0,0", Counts());
        Assert.Equal("panel_store popup_dlg", World.Panels());
        Assert.Equal("The purchase failed.", World.Labels("lbl_msg"));
    }

    [Fact]
    public void BuyingWithCashPaidCreditsThePackWithANotice()
    {
        OpenStore(STORE_PANEL_TAB.cash);
        // Makes the app-store purchase report paid, so the cash pack is credited and a HUD notice
        // is shown instead of a popup.
        AppStore.AnswerPaidInTests(true);

        Buy(SID.DIAMOND_3);

        // DIAMOND_3 credits 60 diamonds.
        Assert.Equal("60,0,0,0", Counts());
        Assert.Equal("panel_store", World.Panels());
        Assert.Equal("Diamond Lv.1", World.Labels("hud_notice"));
        Assert.Equal("60|60|60|60|60|60", World.Labels("lbl_own_value"));
    }

    static PopupDlgMgr Popup { get { return PopupDlgMgr.inst; } }

    /// <summary>The popup's message and its shown buttons.</summary>
    static string Dlg()
    {
        string s = World.Labels("lbl_msg");
        // Appends the shown buttons in the fixed order ok, yes, no, store. For example, "b" with
        // yes and no shown gives "b btn_yes btn_no".
        foreach (string b in new[] { "btn_ok", "btn_yes", "btn_no", "btn_store" }) if (World.Shown(b)) s += " " + b;
        return s;
    }

    [Fact]
    public void PopupsStackAndOnlyTheTopShows()
    {
        World.BootToLobby();

        Popup.ShowOkDlg("a");
        Assert.Equal("a btn_ok", Dlg());
        Popup.ShowYesNoDlg("b", null, null);
        Assert.Equal("b btn_yes btn_no", Dlg());
        Popup.ShowStoreNoDlg("c");
        Assert.Equal("c btn_no btn_store", Dlg());
        // However many dialogs are stacked, there is one popup_dlg panel, and it shows the newest.
        Assert.Equal("panel_lobby_home popup_dlg", World.Panels());
    }

    [Fact]
    public void AButtonRunsItsActionWhenTheFadeEndsThenTheDialogCloses()
    {
        World.BootToLobby();
        string log = "";
        Popup.ShowOkDlg("ok?", () => log += "ok");

        World.Tap("popup_dlg", "OnBtnOk");
        World.Wait(0.2f);
        // At 0.2 s the action has not run and the dialog is still up. By 0.4 s both the action and
        // the close have happened, so the fade ends in between.
        Assert.Equal("", log);
        Assert.Equal("panel_lobby_home popup_dlg", World.Panels());
        World.Wait(0.2f);
        Assert.Equal("ok", log);
        Assert.Equal("panel_lobby_home", World.Panels());
    }

    [Fact]
    public void StoreButtonRunsItsActionAtOnceThenOpensTheStore()
    {
        World.BootToLobby();
        string log = "";
        Popup.ShowStoreNoDlg("buy?", () => log += "store");

        World.Tap("popup_dlg", "OnBtnStore");
        // The store button runs its action during the tap itself, not after a fade.
        Assert.Equal("store", log);
        Assert.Equal("panel_lobby_home popup_dlg", World.Panels());
        World.Wait(0.5f);
        // The action runs only once, even though the store opens later.
        Assert.Equal("store", log);
        Assert.Equal("panel_store", World.Panels());
    }

    static VideoAdPanel ShowVideoAd()
    {
        World.Tap("panel_lobby_home", "OnBtnVideoAd");
        return Object.FindObjectOfType<VideoAdPanel>();
    }

    [Fact]
    public void VideoAdPanelRollsTheSmallestPackOfGoldBluestarOrDiamond()
    {
        World.BootToLobby();
        Dictionary<ITEM_ID, int> tally = new Dictionary<ITEM_ID, int>();
        Dictionary<ITEM_ID, int> smallest = new Dictionary<ITEM_ID, int> { { ITEM_ID.Wealth_Gold, 100 }, { ITEM_ID.Wealth_Bluestar, 1 }, { ITEM_ID.Wealth_Diamond, 10 } };
        for (int i = 0; i < 2000; i++)
        {
            VideoAdPanel va = ShowVideoAd();
            // GetValueOrDefault gives 0 on a kind's first roll.
            tally[va.m_item_id] = tally.GetValueOrDefault(va.m_item_id) + 1;
            // Each roll gives the smallest pack of its kind: gold 100, bluestar 1, diamond 10.
            Assert.Equal(smallest[va.m_item_id], va.m_item_value);
            Assert.Equal("icon_item_" + va.m_item_id.ToString().ToLower(), va.m_spr_item_icon.spriteName);
            Assert.Equal(va.m_item_value.ToString(), World.Labels("lbl_item_value"));
            Assert.Equal("Watch a video for a reward!", World.Labels("lbl_msg"));
            // Returns to the lobby so the next iteration's tap finds an active panel_lobby_home.
            GuiMgr.inst.GotoPanel(GuiMgr.GAME_PANEL_TYPE.LobbyHome);
        }
        // 90% gold, 95% of the rest bluestar (9.5%), else diamond (0.5%).
        Assert.InRange(tally[ITEM_ID.Wealth_Gold], 1740, 1860);
        // The expected count is 2000 × 0.095 = 190, with 50 allowed either way.
        Assert.InRange(tally[ITEM_ID.Wealth_Bluestar], 140, 240);
        // The expected count is 2000 × 0.005 = 10.
        Assert.InRange(tally[ITEM_ID.Wealth_Diamond], 2, 25);
    }

    [Fact]
    public void PlayShowsTheAdCreditsTheRewardWithANoticeAndGoesToLobbyHome()
    {
        World.BootToLobby();
        VideoAdPanel va = ShowVideoAd();
        ITEM_ID id = va.m_item_id;

        // Captures the console so the test can check that the ad show was logged.
        string output = World.Output(() => World.Tap("panel_video_ad", "OnBtnPlayVideo"));

        Assert.Contains("Advertisement: show rewardedVideo", output);
        Assert.Equal(va.m_item_value, App.GetOwnClassItemValue(id));
        Assert.Equal("panel_lobby_home", World.Panels());
        // Substring(7) drops the "Wealth_" prefix shared by the three kinds, so Wealth_Gold looks
        // up "ITEM_NAME_GOLD".
        Assert.Equal(LocaleMgr.inst.Get("ITEM_NAME_" + id.ToString().Substring(7).ToUpper()) + " Lv.1", World.Labels("hud_notice"));
    }

    [Fact]
    public void CancelGoesToLobbyHome()
    {
        World.BootToLobby();
        ShowVideoAd();

        World.Tap("panel_video_ad", "OnBtnCancel");

        Assert.Equal("panel_lobby_home", World.Panels());
        // Cancelling credits nothing.
        Assert.Equal("0,0,0,0", Counts());
    }

    // ---- rules ----

    [Theory]
    [InlineData(STORE_PANEL_TAB.diamond, 2, 0, 0, SID.GOLD_2, "Not enough diamonds.")]
    [InlineData(STORE_PANEL_TAB.gold, 0, 49, 0, SID.ITEM_HEART_1, "Not enough gold.")]
    [InlineData(STORE_PANEL_TAB.gold, 0, 40, 99, SID.ITEM_HEART_1, "Not enough gold.")]
    [InlineData(STORE_PANEL_TAB.gold, 0, 500, 99, SID.ITEM_HEART_1, "You can't carry any more of it.")]
    public void EachRefusalLeavesEveryCountUntouched(STORE_PANEL_TAB tab, int diamond, int gold, int heart, SID id, string msg)
    {
        OpenStore(tab, diamond, gold, heart);
        // Snapshots the counts and the shown own-value labels before the refused purchase.
        string counts = Counts(), labels = World.Labels("lbl_own_value");

        Buy(id);

        Assert.Equal(counts, Counts());
        Assert.Equal(labels, World.Labels("lbl_own_value"));
        // The third row shows that the gold check comes before the carry limit: 40 gold with 99
        // hearts reports gold, not the cap.
        Assert.Equal(msg, World.Labels("lbl_msg"));
    }

    [Theory]
    [InlineData(STORE_PANEL_TAB.gold, 0, 50, 98, SID.ITEM_HEART_1, "0,0,0,99")]
    [InlineData(STORE_PANEL_TAB.diamond, 3, 150, 0, SID.GOLD_2, "0,450,0,0")]
    public void TheCapIsOnTheCountBeforeAGoldPurchaseAndAnExactBalanceBuys(STORE_PANEL_TAB tab, int diamond, int gold, int heart, SID id, string counts)
    {
        OpenStore(tab, diamond, gold, heart);

        Buy(id);

        // 98 hearts may still buy, reaching 99. An exact balance also pays: 50 gold buys a heart,
        // and 3 diamonds buy GOLD_2, so 150 + 300 = 450 gold.
        Assert.Equal(counts, Counts());
    }

    [Fact]
    public void PopupsCloseTopFirst()
    {
        World.BootToLobby();
        string log = "";
        Popup.ShowOkDlg("a", () => log += "a");
        Popup.ShowYesNoDlg("b", () => log += "by", () => log += "bn");

        World.Tap("popup_dlg", "OnBtnNo");
        // Answering No on "b" runs its no action, closes that dialog and shows "a" again.
        World.Wait(0.5f);
        Assert.Equal("a btn_ok", Dlg());
        Popup.ShowOkDlg("c", () => log += "c");
        Assert.Equal("c btn_ok", Dlg());
        World.Tap("popup_dlg", "OnBtnOk");
        World.Wait(0.5f);
        Assert.Equal("a btn_ok", Dlg());
        World.Tap("popup_dlg", "OnBtnOk");
        World.Wait(0.5f);

        // The actions ran in close order: b's no, then c's ok, then a's ok.
        Assert.Equal("bnca", log);
        Assert.Equal("panel_lobby_home", World.Panels());
    }
}
