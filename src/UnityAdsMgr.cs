/*
 * Shows a Unity Ads rewarded video and routes its result to the two handlers registered last. Each
 * RegisterHandler call replaces both handlers.
 */
using System;
using UnityEngine;
using UnityEngine.Advertisements;

public class UnityAdsMgr : SingleTon<UnityAdsMgr>
{
    private const string REWARDED_VIDEO_PLACEMENT = "rewardedVideo";

    #region Data Member
    /// <summary>
    /// The handlers are read from fields when the result callback fires, so the handlers used are
    /// whichever are registered at that moment.
    /// </summary>
    private Action m_act_on_rewarded;
    private Action m_act_on_finished;
    #endregion


    #region Function
    public void RegisterHandler(Action act_on_rewarded, Action act_on_finished)
    {
        m_act_on_rewarded = act_on_rewarded;
        m_act_on_finished = act_on_finished;
    }

    /// <summary>
    /// A video watched to the end rewards; any result calls the finished handler.
    /// </summary>
    public void ShowRewardedVideoAd()
    {
        ShowOptions options = new ShowOptions();
        options.resultCallback = (result) => {
            // A skipped or failed video gives no reward. Either handler may be null.
            if (result == ShowResult.Finished && m_act_on_rewarded != null)
            {
                m_act_on_rewarded();
            }
            if (m_act_on_finished != null)
            {
                m_act_on_finished();
            }
        };
        Advertisement.Show(REWARDED_VIDEO_PLACEMENT, options);
    }
    #endregion
}
