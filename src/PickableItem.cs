/*
 * Represents an item lying in the field. Open records its id and count, shows a floating HUD label
 * that follows it, and starts a three-second auto pickup. OnPickUp, reached from a trigger or the
 * auto pickup, routes the item to a store or inventory panel, a new owned object item, or a flying
 * icon, then hands the item back to ItemMgr. Close, run by the pool on despawn, stops coroutines
 * and releases the label.
 */
using UnityEngine;
using System.Collections;

public class PickableItem : MonoBehaviour
{
	public ITEM_ID m_item_id;
    public int m_n_count;
    GameObject m_go_hud_item_info;

    void Start()
    {
        if (gameObject.GetComponent<Rigidbody>() == null)
        {
            Debug.LogError("Item does not have RigidBody Component, " + gameObject.name);
        }

        if (gameObject.GetComponent<Collider>() == null)
        {
            Debug.LogError("Item does not have Collider Component, " + gameObject.name);
        }
    }

    void Update()
    {
        GameObject player = SingleTon<FieldCharacterMgr>.inst.m_player;
        if (player)
        {
            // An item more than 2 units below the player is removed: with the player at y 5, an
            // item at y 2.5 gives -2.5 and is removed.
            float y = this.transform.position.y - player.transform.position.y;
            if (-2.0f > y)
            {
                SingleTon<ItemMgr>.inst.DestoryItem(gameObject);
            }
        }
    }

    IEnumerator CoAutoPickup()
    {
        yield return new WaitForSeconds(3.0f);
        // An item despawned during the wait is no longer tracked and is left alone.
        if (SingleTon<ItemMgr>.inst.m_l_active_items.IndexOf(gameObject) < 0) yield break;

        // Only these four item types are picked up automatically; other items wait for the
        // trigger.
        if (SingleTon<DbMgr>.inst.GetItemType(m_item_id) == ITEM_TYPE.Wealth ||
            SingleTon<DbMgr>.inst.GetItemType(m_item_id) == ITEM_TYPE.Consume ||
            SingleTon<DbMgr>.inst.GetItemType(m_item_id) == ITEM_TYPE.Equip||
            SingleTon<DbMgr>.inst.GetItemType(m_item_id) == ITEM_TYPE.Quest)
        {
            OnPickUp(SingleTon<FieldCharacterMgr>.inst.m_player);
        }
    }

    public void Open(ITEM_ID item_id, int n_count)
    {
        m_item_id = item_id;
        m_n_count = n_count;

        GameObject parent = SingleTon<GuiMgr>.inst.gameObject;
        // The label lives under the GUI root, and its hud_ name keeps it there when the pool
        // despawns it.
        m_go_hud_item_info = SingleTon<GameObjectPoolMgr>.inst.Spawn("hud_item_info", Vector3.zero, Quaternion.identity, parent.transform);

        GameObject go_spr_icon = m_go_hud_item_info.FindRecursively("spr_item");
        GameObject go_lbl_count = m_go_hud_item_info.FindRecursively("lbl_count");

        UISprite sprite = go_spr_icon.GetComponent<UISprite>();
        UILabel label = go_lbl_count.GetComponent<UILabel>();

        sprite.spriteName = SingleTon<DbMgr>.inst.GetIconItemSpriteName(item_id);
        label.text = n_count.ToString();

        m_go_hud_item_info.transform.localScale = Vector3.one;


        UIFollowTarget follower = m_go_hud_item_info.GetComponent<UIFollowTarget>();
        follower.target = this.transform;
        follower.uiCamera = SingleTon<CameraMgr>.inst.m_gui_camera.camera;

        // The label grows from zero scale after a 0.2-second delay, over 0.3 seconds.
        iTween.ScaleFrom(m_go_hud_item_info,
        iTween.Hash("delay", 0.2f, "time", 0.3f, "easeType", "spring", "scale", Vector3.zero));

        StartCoroutine(CoAutoPickup());
    }

    public void Close()
    {
        // Stopping all coroutines also ends the auto pickup and ItemMgr's timed removal, since
        // both run on this component.
        StopAllCoroutines();

        SingleTon<GameObjectPoolMgr>.inst.Despawn(m_go_hud_item_info);
        m_go_hud_item_info = null;
        m_n_count = 0;
        m_item_id = ITEM_ID.NONE;
    }

    public void OnPickUp(GameObject go_char)
    {
        // A null character, as when no player exists at auto pickup, cancels the pickup and leaves
        // the item in the field.
        if (go_char == null)
        {
            return;
        }

        if (this.m_item_id == ITEM_ID.Prompt_Cart)
        {
            OnPickUpCart();
        }
        else if (this.m_item_id == ITEM_ID.Prompt_Gamble)
        {
            OnPickUpGameble();
        }
        else if (this.m_item_id == ITEM_ID.Prompt_Inventory)
        {
            OnPickUpInventory();
        }
        else if (SingleTon<DbMgr>.inst.GetItemType(m_item_id) == ITEM_TYPE.Equip||
            SingleTon<DbMgr>.inst.GetItemType(m_item_id) == ITEM_TYPE.Quest)
        {
            // The returned uid is used to read the new item's level for the notice.
            string output_uid = SingleTon<GlobalApp>.inst.AddOwnObjectItem(this.m_item_id, 0);

            SingleTon<NoticeMgr>.inst.NoticeGetItem(this.m_item_id, SingleTon<GlobalApp>.inst.GetOwnObjectItemLevel(output_uid), 0.4f );
        }
        else if (SingleTon<DbMgr>.inst.GetItemType(m_item_id) == ITEM_TYPE.Wealth ||
            SingleTon<DbMgr>.inst.GetItemType(m_item_id) == ITEM_TYPE.Consume)
        {
            Vector3 v3_src = m_go_hud_item_info.transform.FindChild("spr_item").position;
            Vector3 v3_dst = SingleTon<GuiMgr>.inst.GetItemBarPosition(this.m_item_id);

            // When the item bar gives Vector3.zero, nothing flies; the value is credited and shown
            // at once.
            if (v3_dst != Vector3.zero)
            {
                SingleTon<FlyingItemIconMgr>.inst.CreateFlyingItemIcon(this.m_item_id, this.m_n_count, v3_src, v3_dst);
            }
            else
            {
                SingleTon<GuiMgr>.inst.UpdateItemCnt(this.m_item_id,
                    SingleTon<GlobalApp>.inst.AddOwnClassItemValue(this.m_item_id, this.m_n_count, true));
            }
        }

        // Every pickup with a character ends here, including the panel prompts and any types not
        // matched above.
        SingleTon<SoundMgr>.inst.PlaySound3DAtTransform("snd_gui_screamer", go_char.transform);
        SingleTon<ItemMgr>.inst.DestoryItem(gameObject);
    }

    /// <summary>
    /// Each prompt handler opens a panel on a chosen first tab and then stops all FSMs.
    /// </summary>
    public void OnPickUpGameble()
    {
        SingleTon<GuiMgr>.inst.SetStorePanelFirstTab(STORE_PANEL_TAB.cash);
        SingleTon<GuiMgr>.inst.PushPanel(GuiMgr.GAME_PANEL_TYPE.Store);

        SingleTon<FieldCharacterMgr>.inst.StopAllFSM();
    }

    public void OnPickUpCart()
    {
        SingleTon<GuiMgr>.inst.SetStorePanelFirstTab(STORE_PANEL_TAB.gold);
        SingleTon<GuiMgr>.inst.PushPanel(GuiMgr.GAME_PANEL_TYPE.Store);

        SingleTon<FieldCharacterMgr>.inst.StopAllFSM();
    }

    public void OnPickUpInventory()
    {
        SingleTon<GuiMgr>.inst.SetItemPanelFirstTab(ITEM_PANEL_TAB.consume);
        SingleTon<GuiMgr>.inst.PushPanel(GuiMgr.GAME_PANEL_TYPE.Item);

        SingleTon<FieldCharacterMgr>.inst.StopAllFSM();
    }

}
