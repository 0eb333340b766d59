/*
 * Builds and runs a three-tab store panel. On Awake it clears and fills the cash and diamond grids
 * from shop rows looked up by STORE_ITEM_ID ranges, and finds the tab buttons and views by child
 * name under the dialog group. OnEnable refills the gold grid, refreshes owned counts, plays the
 * opening tween and shows the focused tab. Tab toggles call OnTabChange, which turns the active
 * toggle's name into m_focus_tab and shows the matching view. OnBtnBuy charges the row's cost
 * currency, grants the item and refreshes every grid's owned counts.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class StorePanel : PanelBase 
{
	/// <summary>
	/// Declaration order matters because the loaders walk contiguous integer ranges of this enum:
	/// DIAMOND_1..DIAMOND_6 are 0..5 and GOLD_1..GOLD_6 are 7..12, so inserting a member inside a
	/// range shifts which rows each grid loads.
	/// </summary>
	public enum STORE_ITEM_ID
	{
		DIAMOND_1, DIAMOND_2, DIAMOND_3, DIAMOND_4, DIAMOND_5, DIAMOND_6,
		REMOVE_AD_1,
		GOLD_1, GOLD_2, GOLD_3, GOLD_4, GOLD_5, GOLD_6,
		BLUESTAR_1, BLUESTAR_2, BLUESTAR_3, BLUESTAR_4, BLUESTAR_5, BLUESTAR_6,
		ITEM_HEART_1, ITEM_LIMEHEART_1, ITEM_BOMB_1, ITEM_LIGHTNING_1, ITEM_CALL_KNIGHT_1, ITEM_CALL_MAGICIAN_1, ITEM_CALL_PRIEST_1, ITEM_CALL_PLAYER_1
	}

	public enum STORE_ITEM_TAG
	{
		NONE, NEW, SALE
	}

	public UIGrid m_grd_cash;
	public UIGrid m_grd_diamond;
	public UIGrid m_grd_gold;

	public GameObject m_grp_store_dlg;
	public UITexture m_tex_bg;

	/// <summary>
	/// Tab opened by ShowTabViewFromFocusedTab on enable; OnTabChange sets it from the toggle
	/// name's second '_' segment, which must match a STORE_PANEL_TAB member name such as cash.
	/// </summary>
	public STORE_PANEL_TAB m_focus_tab;
	public List<GameObject> m_l_tab_views;
	
	public GameObject m_tbv_cash, m_tbv_diamond, m_tbv_gold;
	
	public List<UIToggle> m_l_tbtns;
	public GameObject m_tbtn_cash, m_tbtn_diamond, m_tbtn_gold;

	/// <summary>
	/// The cash and diamond grids are built once here, while the gold grid is rebuilt on every
	/// enable. Both lists are cleared before registration, so they hold only the buttons and views
	/// found below; a field already set in the Inspector is kept but skipped, so it is not added to
	/// its list.
	/// </summary>
	private void	Awake()
	{
		InitCashTabGridData();
		InitDiamondTabGridData();
		LoadCashTabGridData();
		LoadDiaTabGridData();
		
		m_l_tbtns.Clear();
		
		m_l_tab_views.Clear();
		
		if (m_tbtn_cash == null)	m_tbtn_cash = RegisterTabBtn("tbtn_cash");
		if (m_tbtn_diamond == null) m_tbtn_diamond = RegisterTabBtn("tbtn_diamond");
		if (m_tbtn_gold == null)	m_tbtn_gold = RegisterTabBtn("tbtn_gold");
		
		if (m_tbv_cash == null)		m_tbv_cash = RegisterTabView("tbv_cash");
		if (m_tbv_diamond == null)	m_tbv_diamond = RegisterTabView("tbv_diamond");
		if (m_tbv_gold == null)		m_tbv_gold = RegisterTabView("tbv_gold");
	}

	/// <summary>
	/// Start runs after the first OnEnable, so the toggle change made at end of frame by
	/// ShowTabViewFromFocusedTab happens after these callbacks are attached.
	/// </summary>
	private void	Start()
	{
		InitToggleBtnCallBack();
	}

	/// <summary>
	/// Runs on each activation: the gold grid is destroyed and refilled from current rows, then
	/// owned counts are refreshed, the intro tween started and the focused tab shown.
	/// </summary>
	private void	OnEnable()
	{
		InitGoldTabGridData();
		LoadGoldTabGridData();
		
		UpdateShopItemOwnItemValue();

		StartBeginDirect();

		ShowTabViewFromFocusedTab();
	}

	private GameObject		RegisterTabBtn(string tbtn_name)
	{
		// FindChild searches only direct children of m_grp_store_dlg; if the name is not found,
		// reading .gameObject on the null result throws.
		GameObject tbtn = m_grp_store_dlg.transform.FindChild(tbtn_name).gameObject;
		m_l_tbtns.Add(tbtn.GetComponent<UIToggle>());
		return tbtn;
	}

	private GameObject		RegisterTabView(string tbv_name)
	{
		GameObject tbv = m_grp_store_dlg.transform.FindChild(tbv_name).gameObject;
		m_l_tab_views.Add(tbv);
		return tbv;
	}

	private void	InitCashTabGridData()
	{
		foreach (Transform o in m_grd_cash.transform)
		{
			Destroy(o.gameObject);
		}
	}

	private void	InitDiamondTabGridData()
	{
		foreach (Transform o in m_grd_diamond.transform)
		{
			Destroy(o.gameObject);
		}
	}

	private void	InitGoldTabGridData()
	{
		foreach (Transform o in m_grd_gold.transform)
		{
			Destroy(o.gameObject);
		}
	}

	private void	LoadCashTabGridData()
	{
		// Loads the six DIAMOND rows (ids 0 to 5) into m_grd_cash; cnt is the offset within the
		// range, so DIAMOND_3 gets the name suffix _2 and index 2.
		for (int i = (int)STORE_ITEM_ID.DIAMOND_1;i < (int)STORE_ITEM_ID.DIAMOND_6 + 1;i++)
		{
			ShopItemDataRow sidr = SingleTon<DbMgr>.inst.GetShopItemDataRow((STORE_ITEM_ID)i);
			
			// Spawned under the GuiMgr object, reset to unit scale, then moved into the grid by
			// AddChild.
			GameObject goStoreScrollItem = SingleTon<GameObjectPoolMgr>.inst.Create("sitem_store", Vector3.zero, Quaternion.identity, SingleTon<GuiMgr>.inst.gameObject.transform);
			
			goStoreScrollItem.transform.localScale = Vector3.one;
			
			StoreScrollItem storeSitem = goStoreScrollItem.GetComponent<StoreScrollItem>();

			int cnt = i - (int)STORE_ITEM_ID.DIAMOND_1;

			goStoreScrollItem.name += "_" + cnt.ToString();
			
			storeSitem.Open(sidr.n_id, sidr.n_tag, sidr.item_id, cnt, sidr.n_item_value, sidr.cost_id, sidr.n_cost_value, this);
			
			m_grd_cash.AddChild(goStoreScrollItem.transform);
		}
	}

	private void	LoadDiaTabGridData()
	{
		// Fills m_grd_diamond from two ranges, GOLD_1..GOLD_6 (7 to 12) and then
		// BLUESTAR_1..BLUESTAR_6 (13 to 18); each range has its own 0-based cnt, so both produce
		// names ending in _0 to _5.
		for (int i = (int)STORE_ITEM_ID.GOLD_1;i < (int)STORE_ITEM_ID.GOLD_6 + 1;i++)
		{
			ShopItemDataRow sidr =  SingleTon<DbMgr>.inst.GetShopItemDataRow((STORE_ITEM_ID)i);
			
			GameObject goStoreScrollItem = SingleTon<GameObjectPoolMgr>.inst.Create("sitem_store", Vector3.zero, Quaternion.identity, SingleTon<GuiMgr>.inst.gameObject.transform);

			goStoreScrollItem.transform.localScale = Vector3.one;

			StoreScrollItem storeSitem = goStoreScrollItem.GetComponent<StoreScrollItem>();

			int cnt = i - (int)STORE_ITEM_ID.GOLD_1;

			goStoreScrollItem.name += "_" + cnt.ToString();
			
			storeSitem.Open(sidr.n_id, sidr.n_tag, sidr.item_id, cnt, sidr.n_item_value, sidr.cost_id, sidr.n_cost_value, this);
			
			m_grd_diamond.AddChild(goStoreScrollItem.transform);
		}
		
		for (int i = (int)STORE_ITEM_ID.BLUESTAR_1;i <= (int)STORE_ITEM_ID.BLUESTAR_6;i++)
		{
			ShopItemDataRow sidr =  SingleTon<DbMgr>.inst.GetShopItemDataRow((STORE_ITEM_ID)i);
			
			GameObject goStoreScrollItem = SingleTon<GameObjectPoolMgr>.inst.Create("sitem_store", Vector3.zero, Quaternion.identity, SingleTon<GuiMgr>.inst.gameObject.transform);
			
			goStoreScrollItem.transform.localScale = Vector3.one;
			
			StoreScrollItem storeSitem = goStoreScrollItem.GetComponent<StoreScrollItem>();

			int cnt = i - (int)STORE_ITEM_ID.BLUESTAR_1;
			
			goStoreScrollItem.name += "_" + cnt.ToString();
			
			storeSitem.Open(sidr.n_id, sidr.n_tag, sidr.item_id, cnt, sidr.n_item_value, sidr.cost_id, sidr.n_cost_value, this);
			
			m_grd_diamond.AddChild(goStoreScrollItem.transform);
		}
	}

	private void	LoadGoldTabGridData()
	{
		// Walks ITEM_HEART_1 through ITEM_CALL_PRIEST_1 inclusive; each row gets cnt 0, so all
		// share the _0 suffix and index 0.
		for (int i = (int)STORE_ITEM_ID.ITEM_HEART_1;i <= (int)STORE_ITEM_ID.ITEM_CALL_PRIEST_1;i++)
		{
			ShopItemDataRow sidr =  SingleTon<DbMgr>.inst.GetShopItemDataRow((STORE_ITEM_ID)i);
			
			GameObject goStoreScrollItem = SingleTon<GameObjectPoolMgr>.inst.Create("sitem_store", Vector3.zero, Quaternion.identity, SingleTon<GuiMgr>.inst.gameObject.transform);

			goStoreScrollItem.transform.localScale = Vector3.one;

			StoreScrollItem storeSitem = goStoreScrollItem.GetComponent<StoreScrollItem>();
			
			int cnt = 0;
			
			goStoreScrollItem.name += "_" + cnt.ToString();
			
			storeSitem.Open(sidr.n_id, sidr.n_tag, sidr.item_id, cnt, sidr.n_item_value, sidr.cost_id, sidr.n_cost_value, this);
			
			m_grd_gold.AddChild(goStoreScrollItem.transform);
		}
	}

	/// <summary>
	/// The background starts transparent and fades to 0.7 alpha over 0.3 s. After a 0.3 s delay the
	/// dialog springs up from zero scale in 0.1 s, appearing as the fade ends; localScale is reset
	/// to one first because ScaleFrom animates back to the current scale.
	/// </summary>
	private void	StartBeginDirect()
	{
		m_tex_bg.alpha = 0;
		
		TweenAlpha tweenAlpha = TweenAlpha.Begin(m_tex_bg.gameObject, 0.3f, 0.7f);
		tweenAlpha.from = 0;
		tweenAlpha.method = UITweener.Method.EaseInOut;
		
		m_grp_store_dlg.transform.localScale = Vector3.one;
		iTween.ScaleFrom (m_grp_store_dlg, iTween.Hash ("delay", 0.3f, "time", 0.1f, "easeType", "spring", "scale", Vector3.zero));
		
		SingleTon<SoundMgr>.inst.PlaySound("snd_efx_widget_appear", 0.3f);
	}

	public void	OnBtnHome() 
	{
		GotoBattleOrLobbyHome();
	}
	
	/// <summary>
	/// Looks up the row for n_id and branches on its cost currency; a row whose cost_id is none of
	/// the three skips any charge and goes straight to the grant.
	/// </summary>
	public void	OnBtnBuy(STORE_ITEM_ID n_id)
	{
		ShopItemDataRow sidr = SingleTon<DbMgr>.inst.GetShopItemDataRow(n_id);

		if (sidr.cost_id == COST_ID.Cash)
		{
			// Cash purchases return here: the purchase's answer grants them and updates the owned
			// counts.
			SingleTon<PlatformMgr>.inst.BuyProduct(sidr);
			return;
		}
		else if (sidr.cost_id == COST_ID.Diamond)
		{
			// Example: owning 50 diamonds against a cost of 80 shows LackOfDiamond and returns
			// before anything changes; owning 100 leaves 20, and the HUD shows the returned count.
			int own_dia_cnt = SingleTon<GlobalApp>.inst.GetOwnClassItemValue(ITEM_ID.Wealth_Diamond);

			if (own_dia_cnt < sidr.n_cost_value)
			{
				SingleTon<PopupDlgMgr>.inst.ShowOkDlg(SingleTon<LocaleMgr>.inst.Get("LackOfDiamond"));
				return;
			}

			int cnt = SingleTon<GlobalApp>.inst.AddOwnClassItemValue(ITEM_ID.Wealth_Diamond, -sidr.n_cost_value);
			
			SingleTon<GuiMgr>.inst.UpdateItemCnt(ITEM_ID.Wealth_Diamond, cnt);
		}
		else if (sidr.cost_id == COST_ID.Gold)
		{
			int own_gold_cnt = SingleTon<GlobalApp>.inst.GetOwnClassItemValue(ITEM_ID.Wealth_Gold);
			
			if (own_gold_cnt < sidr.n_cost_value)
			{
				SingleTon<PopupDlgMgr>.inst.ShowOkDlg(SingleTon<LocaleMgr>.inst.Get("LackOfGold"));
				return;
			}
			
			// Refuses the purchase once the item's owned count is 99 or more; the check uses the
			// current count, so at 98 the purchase passes and the pack's full n_item_value is then
			// added.
			if (SingleTon<GlobalApp>.inst.GetOwnClassItemValue(sidr.item_id) >= 99)
			{
				SingleTon<PopupDlgMgr>.inst.ShowOkDlg(SingleTon<LocaleMgr>.inst.Get("NoMoreClassItem"));
				return;
			}

			// The gold balance and cap checks above both pass before any value changes, so a
			// refused purchase leaves every count untouched. The cost is then taken off.
			int cnt = SingleTon<GlobalApp>.inst.AddOwnClassItemValue(ITEM_ID.Wealth_Gold, -sidr.n_cost_value);
			
			SingleTon<GuiMgr>.inst.UpdateItemCnt(ITEM_ID.Wealth_Gold, cnt);
		}

		// 구입 완료 후 보유 수량 업데이트
		SingleTon<GuiMgr>.inst.UpdateItemCnt(sidr.item_id, SingleTon<GlobalApp>.inst.AddOwnClassItemValue(sidr.item_id, sidr.n_item_value));

		// Refreshes every grid, so all scroll items show counts after the grant, not just the
		// purchased one.
		UpdateShopItemOwnItemValue();
	}

	public void	UpdateShopItemOwnItemValue()
	{
		// 스토어 아이템의 보유 수치를 갱신한다.
		UpdateGridOwnItemValue(m_grd_cash.transform);
		UpdateGridOwnItemValue(m_grd_diamond.transform);
		UpdateGridOwnItemValue(m_grd_gold.transform);
	}

	/// <summary>
	/// For each scroll item in the grid, reads the owned count of its m_item_id from GlobalApp and
	/// passes it to the item. In the cash grid, an item whose name ends with remove_ad_1 is
	/// destroyed once removeAd is set; Unity defers Destroy to the end of the frame, so that item
	/// is still updated in this pass.
	/// </summary>
	private void	UpdateGridOwnItemValue(Transform tf_grid)
	{
		foreach (Transform item in tf_grid)
		{
			if (tf_grid == m_grd_cash.transform && item.name.EndsWith(STORE_ITEM_ID.REMOVE_AD_1.ToString().ToLower()))
			{
				if (SingleTon<GlobalApp>.inst.removeAd == true)
				{
					Destroy(item.gameObject);
				}
			}

			StoreScrollItem scrollItem = item.gameObject.GetComponent<StoreScrollItem>();
			int own_value = SingleTon<GlobalApp>.inst.GetOwnClassItemValue(scrollItem.m_item_id);
			scrollItem.UpdateOwnItemValue(own_value);
		}
	}

	/// <summary>
	/// Turns on every toggle whose name ends with the tab's enum name, e.g. tbtn_gold for gold.
	/// </summary>
	public void		SetTbtnActive(STORE_PANEL_TAB spt)
	{
		foreach (UIToggle tbtn in m_l_tbtns)
		{
			if (tbtn.name.EndsWith(spt.ToString()))
			{
				tbtn.value = true;
			}
		}
	}

	private void	SetFocusTabFromUIToggleCurrent()
	{
		// onChange also fires for the toggle being switched off; returning early keeps focus on
		// the one switched on.
		if (!UIToggle.current.value)	return;

		foreach (UIToggle tbtn in m_l_tbtns)
		{
			if (UIToggle.current == tbtn)
			{
				// Takes the text after the first underscore: tbtn_diamond gives diamond, which
				// Enum.Parse matches case-sensitively to STORE_PANEL_TAB.diamond; a name without
				// an underscore throws.
				string tbtn_name = tbtn.name.Split('_')[1];

				m_focus_tab = (STORE_PANEL_TAB)System.Enum.Parse(typeof(STORE_PANEL_TAB), tbtn_name);
			}
		}
	}

	public void OnTabChange()
	{
		SetFocusTabFromUIToggleCurrent();
		ShowTabView(m_focus_tab);
	}

	public void		InitToggleBtnCallBack()
	{
		foreach (UIToggle tbtn in m_l_tbtns)
		{
			EventDelegate.Add(tbtn.onChange, OnTabChange);
		}
	}

	/// <summary>
	/// Waits until end of frame before setting the toggle; when its value changes, NGUI fires
	/// onChange and so OnTabChange.
	/// </summary>
	private IEnumerator CoShowTabBtnFromFocusedTab(STORE_PANEL_TAB spt)
	{
		yield return new WaitForEndOfFrame();

		foreach (UIToggle tbtn in m_l_tbtns)
		{
			if (tbtn.name.EndsWith(spt.ToString()))
			{
				tbtn.value = true;
			}
		}
	}

	/// <summary>
	/// Shows the view at once and syncs the toggle at end of frame; the local copy fixes which tab
	/// the coroutine selects.
	/// </summary>
	public void		ShowTabViewFromFocusedTab()
	{
		STORE_PANEL_TAB spt = m_focus_tab;

		ShowTabView(spt);
		StartCoroutine(CoShowTabBtnFromFocusedTab(spt));
	}

	/// <summary>
	/// Only stores the tab; it takes effect on the next OnEnable.
	/// </summary>
	public void		SetFirstTab(STORE_PANEL_TAB spt)
	{
		m_focus_tab = spt;
	}

	/// <summary>
	/// Hides every registered view, then activates one; a tab matching no case leaves all views
	/// hidden.
	/// </summary>
	private void	ShowTabView(STORE_PANEL_TAB spt)
	{
		HideAllTabViews();
		
		switch (spt)
		{
			case STORE_PANEL_TAB.cash:
				m_tbv_cash.SetActive(true);
				break;
			case STORE_PANEL_TAB.diamond:
				m_tbv_diamond.SetActive(true);
				break;
			case STORE_PANEL_TAB.gold:
				m_tbv_gold.SetActive(true);
				break;
		}
	}

	private void	HideAllTabViews()
	{
		foreach (GameObject tbv in  m_l_tab_views)
		{
			tbv.SetActive(false);
		}
	}
}
