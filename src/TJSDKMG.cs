/*
 * Gives the game one static entry point for sharing, leaderboards, banners, interstitials and
 * rewarded videos, and each of these branches on the running platform. Outcomes go back through a
 * CallBackInfo, whose handlers are keyed by CallBackManager result names. On Android and iPhone
 * the branches return without acting. On other platforms the rewarded-video methods run the 发放奖励
 * handler at once, so editor play gets the reward path straight away. The component also counts
 * app resumes to pace interstitials.
 */
using System;
using UnityEngine;

public enum IronSourceBannerSize
{
    BANNER = 1,
    LARGE_BANNER = 2,
    RECTANGLE_BANNER = 3,
    TABLET_BANNER = 4
}

public enum IronSourceBannerPosition
{
    TOP = 1,
    BOTTOM = 2,
}

public class TJSDK : MonoBehaviour {

    private bool onHome;
    static Action ch;
    /// <summary>
    /// Static, so it counts resumes across the whole app; it is never reset, so the check below
    /// keeps firing on every third resume.
    /// </summary>
    static int times = 0;
    void Start()
    {
        switch (Application.platform)
        {
            case RuntimePlatform.Android:
            case RuntimePlatform.IPhonePlayer:
                break;
            default:
                break;
        }
    }

    void OnApplicationPause(bool pause)
    {
        if (pause)
        {
        }
        else
        {
            times++;
            if (onHome)
            {
                // An interstitial is shown only when onHome is set and the resume count is a
                // multiple of three, for example on the 3rd, 6th and 9th resume; no CallBackInfo
                // is passed.
                if (times % 3 == 0)
                {
                    ShowInterstitial(null);
                }
            }
        }
    }
    public static void Share(CallBackInfo cbi)
    {
        if (cbi == null)
        {
            cbi = new CallBackInfo();
        }
        // Add combines delegates, so the ShareCount increment is appended after any handler
        // already stored under the 成功 key, and it runs only when a caller later runs that key.
        cbi.Add(CallBackManager.ShareResult.成功.ToString(), () =>
        {
            GameData.ShareCount++;
        });
    }
  
    public static void ShowRanking(string id)
    {
        switch (Application.platform)
        {
            case RuntimePlatform.Android:
            case RuntimePlatform.IPhonePlayer:
                break;
            default:
                break;
        }
    }
    public static void SubmitScore(string id, long score)
    {
        switch (Application.platform)
        {
            case RuntimePlatform.Android:
            case RuntimePlatform.IPhonePlayer:
                break;
            default:
                break;
        }
    }
    public static void ShowBanner(bool show)
    {
        switch (Application.platform)
        {
            case RuntimePlatform.Android:
            case RuntimePlatform.IPhonePlayer:
                break;
            default:
                break;
        }
    }
    public static void ShowInterstitial(CallBackInfo cbi)
    {
        switch (Application.platform)
        {
            case RuntimePlatform.Android:
            case RuntimePlatform.IPhonePlayer:
                break;
            default:
                break;
        }

    }
    public static void ShowRewardedVideo(CallBackInfo cbi)
    {
        switch (Application.platform)
        {
            case RuntimePlatform.Android:
            case RuntimePlatform.IPhonePlayer:

                break;
            default:
                // Reached only on non-mobile platforms; cbi must not be null here since Run is
                // called on it directly, and only handlers under 发放奖励 fire.
                cbi.Run(CallBackManager.ADResult.发放奖励.ToString());
                break;
        }
    }
    public static void ShowRewardedVideo2(CallBackInfo cbi)
    {
        switch (Application.platform)
        {
            case RuntimePlatform.Android:
            case RuntimePlatform.IPhonePlayer:
                break;
            default:
                cbi.Run(CallBackManager.ADResult.发放奖励.ToString());
                break;
        }
    }
}
