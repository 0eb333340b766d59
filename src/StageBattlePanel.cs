using UnityEngine;

public class StageBattlePanel : PanelBase {
	/// <summary>
	/// A tap on an item bar slot uses one owned consume item through its handler.
	/// </summary>
	public void OnBtnUseItem(ITEM_ID item_id) {
		ConsumeItemUseHandleBase handle = null;
		switch (item_id) {
		case ITEM_ID.Consume_Heart:			handle = new ConsumeItemUseHandleHeart(); break;
		case ITEM_ID.Consume_Limeheart:		handle = new ConsumeItemUseHandleLimeheart(); break;
		case ITEM_ID.Consume_Lightning:		handle = new ConsumeItemUseHandleLightning(); break;
		case ITEM_ID.Consume_Callpriest:	handle = new ConsumeItemUseHandleCallpriest(); break;
		}

		if (handle == null || SingleTon<GlobalApp>.inst.GetOwnClassItemValue(item_id) <= 0) return;

		SingleTon<GuiMgr>.inst.UpdateItemCnt(item_id, SingleTon<GlobalApp>.inst.AddOwnClassItemValue(item_id, -1));
		handle.OnUseConsumeItem();
	}
}
