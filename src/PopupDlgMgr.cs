/*
 * Shows one modal popup at a time from a stack of requests. The newest request is on top, and any
 * popup it covers is shown again when it closes. The three public Show methods push a request and
 * call ShowDlg, which rebuilds the widgets from the top entry and plays the slide-in. The button
 * handlers read the same top entry and start the slide-out with the chosen callback. When the fade
 * ends, HideDlg pops that entry.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PopupDlgMgr : SingleTon<PopupDlgMgr> {
	private enum POPUP_DLG_TYPE { OK, YES_NO, STORE_NO };
	/// <summary>
	/// One queued popup: the layout to use, the message, and the callbacks for its buttons. A field
	/// a Show method doesn't set stays null.
	/// </summary>
	private struct PopupParam {
		public POPUP_DLG_TYPE dlgtype;
		public string msg;
		public EventDelegate.Callback act_ok;
		public EventDelegate.Callback act_yes;
		public EventDelegate.Callback act_no;
	}
	
	public UILabel m_lbl_msg;
	public UIButton m_btn_ok;
	public UIButton m_btn_yes;
	public UIButton m_btn_no;
	public UIButton m_btn_store;
	public UITexture m_tex_stripe;
	public UITexture m_tex_bg;
	public UIWidget m_wdgt_container;
	public GameObject m_grp_buttons;
	
	/// <summary>
	/// The top entry is the popup on screen. The button handlers Peek it, so they must only fire
	/// while a popup is shown.
	/// </summary>
	private Stack<PopupParam> m_popupinfos = new Stack<PopupParam>();
	
	void Awake() {
		m_lbl_msg	=	transform.FindRecursively("lbl_msg").gameObject.GetComponent<UILabel>();
		m_btn_ok 	= 	transform.FindRecursively("btn_ok").gameObject.GetComponent<UIButton>();
		m_btn_yes 	= 	transform.FindRecursively("btn_yes").gameObject.GetComponent<UIButton>();
		m_btn_no 	= 	transform.FindRecursively("btn_no").gameObject.GetComponent<UIButton>();
		m_btn_store	=	transform.FindRecursively("btn_store").gameObject.GetComponent<UIButton>();
		m_tex_stripe =	transform.FindRecursively("tex_stripe").gameObject.GetComponent<UITexture>();
		m_tex_bg =	transform.FindRecursively("tex_bg").gameObject.GetComponent<UITexture>();
		m_wdgt_container =	transform.FindRecursively("wdgt_container").gameObject.GetComponent<UIWidget>();
		m_grp_buttons =	transform.FindRecursively("grp_buttons").gameObject;
	}

	public void ShowOkDlg(string msg, EventDelegate.Callback act_ok = null) {
		PopupParam pp = new PopupParam();
		pp.dlgtype = POPUP_DLG_TYPE.OK;
		pp.msg = msg;
		pp.act_ok = act_ok;
		m_popupinfos.Push(pp);

		ShowDlg();
	}

	public void ShowYesNoDlg(string msg, EventDelegate.Callback act_yes, EventDelegate.Callback act_no) {
		PopupParam pp = new PopupParam();
		pp.dlgtype = POPUP_DLG_TYPE.YES_NO;
		pp.msg = msg;
		pp.act_yes = act_yes;
		pp.act_no = act_no;
		m_popupinfos.Push(pp);
		
		ShowDlg();
	}

	/// <summary>
	/// The No button of this layout reads act_no, which stays null here, so No only closes the
	/// popup.
	/// </summary>
	public void ShowStoreNoDlg(string msg, EventDelegate.Callback act_yes = null) {
		PopupParam pp = new PopupParam();
		pp.dlgtype = POPUP_DLG_TYPE.STORE_NO;
		pp.msg = msg;
		pp.act_yes = act_yes;
		m_popupinfos.Push(pp);

		ShowDlg();
	}

	/// <summary>
	/// Called both for a new push and from HideDlg. A new push replaces what is on screen without
	/// closing it, and the covered entry waits underneath.
	/// </summary>
	void ShowDlg() {
		if (m_popupinfos.Count==0) {
			Debug.LogError("popupitem is empty");
			return;
		}

		PopupParam pp = m_popupinfos.Peek();
		m_lbl_msg.text = pp.msg;
		// Hiding everything first clears buttons left on from the previous layout, so each layout
		// switches on only its own buttons.
		HideAllComponents();
		ShowCommonComponents();
		switch (pp.dlgtype) {
		case POPUP_DLG_TYPE.OK:
			m_btn_ok.gameObject.SetActive(true);
			break;
		case POPUP_DLG_TYPE.YES_NO:
			m_btn_yes.gameObject.SetActive(true);
			m_btn_no.gameObject.SetActive(true);
			break;
		case POPUP_DLG_TYPE.STORE_NO:
			m_btn_store.gameObject.SetActive(true);
			m_btn_no.gameObject.SetActive(true);
			break;
		default:
			break;
		}

		StartBeginDirect();
		gameObject.SetActive(true);
	}

	void HideDlg() {
		m_lbl_msg.text = string.Empty;
		m_popupinfos.Pop();
		gameObject.SetActive(false);
		// The entry below, if any, is shown again.
		if (m_popupinfos.Count > 0) {
			ShowDlg();
		}
	}

	void ShowCommonComponents() {
		m_tex_stripe.gameObject.SetActive(true);
		m_lbl_msg.gameObject.SetActive(true);
		m_tex_bg.gameObject.SetActive(true);
	}
	void HideAllComponents() {
		m_tex_bg.gameObject.SetActive(false);
		m_tex_stripe.gameObject.SetActive(false);
		m_lbl_msg.gameObject.SetActive(false);
		m_btn_ok.gameObject.SetActive(false);
		m_btn_yes.gameObject.SetActive(false);
		m_btn_no.gameObject.SetActive(false);
		m_btn_store.gameObject.SetActive(false);
	}

	/// <summary>
	/// Slide-in: the container moves from one screen width to the left back to zero in 0.3s, the
	/// background fades from 0 to 0.7 alpha, and the buttons spring up from zero scale. The iTween
	/// calls ignore time scale, so this still plays while the game is paused.
	/// </summary>
	void StartBeginDirect() {
		// Reset to zero first, because the previous slide-out left the container one screen width
		// to the right.
		m_wdgt_container.gameObject.transform.localPosition = Vector3.zero;
		m_wdgt_container.width = Screen.width;
		m_tex_stripe.width = Screen.width;
		iTween.MoveFrom(
			m_wdgt_container.gameObject,
			iTween.Hash(
				"ignoretimescale", true,
				"time", 0.3f,
				"easeType", iTween.EaseType.easeOutQuad,
				"islocal", true,
				"position", new Vector3(-Screen.width, 0.0f, 0.0f)
			)
		); 
		TweenAlpha ta = TweenAlpha.Begin(m_tex_bg.gameObject, 0.3f, 0.7f);
		ta.from = 0.0f;
		ta.method = UITweener.Method.EaseInOut;
		iTween.ScaleFrom(
			m_grp_buttons,
			iTween.Hash(
				"ignoretimescale", true,
				"time", 0.1f,
				"easeType", iTween.EaseType.spring,
				"scale", Vector3.zero
			)
		);
		SoundMgr.inst.PlaySound("snd_efx_swing", 0.0f);
	}

	/// <summary>
	/// Slide-out mirrors the slide-in toward the right. The popup is only closed when the
	/// background fade finishes.
	/// </summary>
	void StartEndDirect(EventDelegate.Callback cb_on_complete = null) {
		iTween.MoveTo(
			m_wdgt_container.gameObject,
			iTween.Hash(
				"ignoretimescale", true,
				"time", 0.3f,
				"easeType", iTween.EaseType.easeInQuad,
				"islocal", true,
				"position", new Vector3(Screen.width, 0.0f, 0.0f)
			)
		); 
		TweenAlpha ta = TweenAlpha.Begin(m_tex_bg.gameObject, 0.3f, 0.0f);
		ta.from = 0.7f;
		ta.method = UITweener.Method.EaseInOut;
		// Drops listeners left from earlier tweens on this tweener, so old callbacks can't run
		// again.
		ta.onFinished.Clear();
		if ( cb_on_complete != null) {
			// Added ahead of HideDlg, so the caller's callback sits first in the list, before the
			// entry is popped.
			EventDelegate.Add(ta.onFinished, cb_on_complete, true);
		}
		EventDelegate.Add(ta.onFinished, HideDlg, true);
	}

	public void OnBtnOk() {
		PopupParam pp = m_popupinfos.Peek();
		StartEndDirect(pp.act_ok);
	}
	
	public void OnBtnYes() {
		PopupParam pp = m_popupinfos.Peek();
		StartEndDirect(pp.act_yes);
	}
	
	public void OnBtnNo() {
		PopupParam pp = m_popupinfos.Peek();
		StartEndDirect(pp.act_no);
	}

	/// <summary>
	/// The yes callback runs at once, before the animation. Going to the store is deferred until
	/// the fade ends.
	/// </summary>
	public void OnBtnStore() {
		PopupParam pp = m_popupinfos.Peek();
		if (pp.act_yes != null) pp.act_yes.Invoke();
		StartEndDirect(_GoToStore);
	}

	public void _GoToStore() {
		GuiMgr.inst.GotoPanel(GuiMgr.GAME_PANEL_TYPE.Store);
	}
}
