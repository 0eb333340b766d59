/*
 * Animates an item icon across the GUI from a source point to a destination point, then asks its
 * manager to destroy it. The manager credits the carried value at that point.
 */
using UnityEngine;

public class FlyingItemIcon : MonoBehaviour
{
    private const float FLYING_DIRECT_DURATION = 1.0f;

    public ITEM_ID m_item_id;
    public int m_n_item_value;

    public void Open(ITEM_ID item_id, int n_item_value, Vector3 v3_src, Vector3 v3_dst)
    {
        m_item_id = item_id;
        m_n_item_value = n_item_value;
        gameObject.transform.position = v3_src;
        gameObject.transform.localScale = Vector3.one;

        UISprite sprite = gameObject.GetComponent<UISprite>();
        sprite.spriteName = SingleTon<DbMgr>.inst.GetIconItemSpriteName(item_id);

        // After one second of easeInBack movement, iTween calls OnCompleteMove on this same
        // object.
        iTween.MoveTo(gameObject,
            iTween.Hash("time", FLYING_DIRECT_DURATION,
            "easeType", "easeInBack",
            "position", v3_dst,
            "oncompletetarget", this.gameObject,
            "oncomplete", "OnCompleteMove"));
    }

    public void OnCompleteMove()
    {
        SingleTon<FlyingItemIconMgr>.inst.DestroyFlyingItemIcon(this.gameObject);
    }

    /// <summary>
    /// Adds the carried value to the owned class item and shows the returned total as the GUI item
    /// count.
    /// </summary>
    public void UpdateItemValue()
    {
        SingleTon<GuiMgr>.inst.UpdateItemCnt(
            m_item_id,
            SingleTon<GlobalApp>.inst.AddOwnClassItemValue(m_item_id, m_n_item_value, false));
    }
}
