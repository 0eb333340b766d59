using UnityEngine;

/// <summary>
/// The base of every panel that GuiMgr shows.
/// </summary>
public class PanelBase : MonoBehaviour {
	/// <summary>
	/// Home of a panel that a prompt item pushes over the battle: back to the battle with the
	/// FSMs running again; elsewhere to LobbyHome.
	/// </summary>
	protected void GotoBattleOrLobbyHome() {
		if (SingleTon<GuiMgr>.inst.IsPanelShown(GuiMgr.GAME_PANEL_TYPE.StageBattle)) {
			SingleTon<GuiMgr>.inst.GotoPanel(GuiMgr.GAME_PANEL_TYPE.StageBattle);
			SingleTon<FieldCharacterMgr>.inst.StartAllFSM();
		} else {
			SingleTon<GuiMgr>.inst.GotoPanel(GuiMgr.GAME_PANEL_TYPE.LobbyHome);
		}
	}
}
