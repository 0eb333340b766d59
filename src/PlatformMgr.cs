using UnityEngine;

/// <summary>
/// The app store and the sign-in service.
/// </summary>
public class PlatformMgr : SingleTon<PlatformMgr>
{
    #region Function
    /// <summary>
    /// Asks the store for the offer's product; a paid purchase credits the offer's item and refreshes
    /// the store's owned values, an unpaid one is told in an OK popup.
    /// </summary>
    public void BuyProduct(ShopItemDataRow sidr)
    {
        AppStore.Purchase(sidr.astore_key, (b_paid) => {
            if (b_paid)
            {
                SingleTon<GuiMgr>.inst.UpdateAndNoticeReward(sidr.item_id, sidr.n_item_value);
                FindObjectOfType<StorePanel>().UpdateShopItemOwnItemValue();
            }
            else
            {
                SingleTon<PopupDlgMgr>.inst.ShowOkDlg(SingleTon<LocaleMgr>.inst.Get("PurchaseFailed"));
            }
        });
    }

    public void SubmitAchievement(int n_user_level)
    {
        Social.ReportProgress("achievement_user_level_" + n_user_level, 100.0, (b_success) => {
            Debug.Log("SubmitAchievement, level: " + n_user_level + (b_success ? ", reported" : ", not signed in"));
        });
    }
    #endregion
}
