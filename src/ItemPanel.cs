/*
 * Item panel whose home button returns to the battle or the lobby.
 */
using UnityEngine;

public class ItemPanel : PanelBase {
	public void OnBtnHome() {
		GotoBattleOrLobbyHome();
	}
}
