/*
 * Lobby buttons: start the stage behind the loading screen, open the store or video-ad panel, and
 * pay for the player's next level.
 */
using UnityEngine;

public class LobbyHomePanel : PanelBase {
	public void OnBtnStart() {
		// The state change runs at frame end, after the loading screen has been drawn.
		SingleTon<GuiMgr>.inst.ShowModalLoadingScreen(() => {
			SingleTon<GameStateMgr>.inst.ForwardState(GAME_STATE_TYPE.StageState, true);
		});
	}

	public void OnBtnStore() {
		SingleTon<GuiMgr>.inst.GotoPanel(GuiMgr.GAME_PANEL_TYPE.Store);
	}

	public void OnBtnVideoAd() {
		SingleTon<GuiMgr>.inst.GotoPanel(GuiMgr.GAME_PANEL_TYPE.VideoAd);
	}

	/// <summary>
	/// The next level costs what the lobby's hint checks: bluestars at a rarity-up level, else gold.
	/// </summary>
	public void OnBtnUpgrade() {
		int n_next_level = SingleTon<GlobalApp>.inst.userLevel + 1;
		bool b_rarity_up = SingleTon<DbMgr>.inst.IsCharRarityUpTime(n_next_level);
		ITEM_ID cost_item_id = b_rarity_up ? ITEM_ID.Wealth_Bluestar : ITEM_ID.Wealth_Gold;
		// Example: at level 9, if level 10 is a rarity-up level the cost is
		// GetCharRarityUpCost(10) in bluestars; otherwise it is GetCharLevelUpCost(10) in gold.
		int n_cost = b_rarity_up ? SingleTon<DbMgr>.inst.GetCharRarityUpCost(n_next_level) : SingleTon<DbMgr>.inst.GetCharLevelUpCost(n_next_level);

		if (SingleTon<GlobalApp>.inst.GetOwnClassItemValue(cost_item_id) < n_cost) {
			SingleTon<PopupDlgMgr>.inst.ShowOkDlg(SingleTon<LocaleMgr>.inst.Get(b_rarity_up ? "LackOfBluestar" : "LackOfGold"));
			return;
		}

		// The negative amount spends the cost, and then the lobby state refreshes its character.
		SingleTon<GlobalApp>.inst.AddOwnClassItemValue(cost_item_id, -n_cost);
		FindObjectOfType<LobbyState>().UpdateCharacter();
	}
}
