/*
 * Fills one store row from an offer's data and forwards a buy tap, with the row's store item id,
 * to the StorePanel given to Open. Open must run before OnBtnBuy.
 */
using UnityEngine;

/// <summary>
/// One offer of the store panel: its labels, and its buy button.
/// </summary>
public class StoreScrollItem : MonoBehaviour
{
    #region Data Member
    public UISprite m_spr_icon;
    public UILabel m_lbl_tag;
    public UILabel m_lbl_item_value;
    public UILabel m_lbl_cost;
    public UILabel m_lbl_own_value;

    public StorePanel.STORE_ITEM_ID m_store_item_id;
    public ITEM_ID m_item_id;
    private StorePanel m_store_panel;
    #endregion


    #region Function
    public void Open(StorePanel.STORE_ITEM_ID n_id, StorePanel.STORE_ITEM_TAG n_tag, ITEM_ID item_id, int n_idx,
                     int n_item_value, COST_ID cost_id, int n_cost_value, StorePanel store_panel)
    {
        m_store_item_id = n_id;
        m_item_id = item_id;
        m_store_panel = store_panel;

        m_spr_icon.spriteName = SingleTon<DbMgr>.inst.GetIconItemSpriteName(item_id);
        // NONE shows an empty tag; any other tag shows its enum name.
        m_lbl_tag.text = n_tag == StorePanel.STORE_ITEM_TAG.NONE ? string.Empty : n_tag.ToString();
        // "#,##0" groups thousands, so 12500 shows as 12,500.
        m_lbl_item_value.text = n_item_value.ToString("#,##0");
        // The cost value is followed by the COST_ID enum name, so 1500 becomes 1,500 followed by
        // that name.
        m_lbl_cost.text = n_cost_value.ToString("#,##0") + " " + cost_id;
    }

    public void UpdateOwnItemValue(int n_own_value)
    {
        m_lbl_own_value.text = n_own_value.ToString("#,##0");
    }

    public void OnBtnBuy()
    {
        m_store_panel.OnBtnBuy(m_store_item_id);
    }
    #endregion
}
