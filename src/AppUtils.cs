/*
 * Holds the registry of pending outcomes, the named statistic events and the Android bridge for
 * ads, statistics and toasts. A caller fills a CallBackInfo with actions keyed by a result enum
 * name, parks it in CallBackManager under a generated key, and later fetches it by that key to run
 * the matching action. AppUtils loads Java classes in Awake, publishes itself as Instance in
 * Start, forwards ad and statistic calls to Java statics, and routes video events by placement ID
 * to the game's views. Off Android the Java handles stay null, so those forwarding calls do
 * nothing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class CallBackManager : MonoBehaviour
{

    public enum ADResult
    {
        点击,
        关闭,
        开始展示,
        展示结束,
        没有广告,
        发放奖励,
        不发奖励,
    }
    /// <summary>
    /// Maps generated keys to CallBackInfo objects; it is static, so entries live until Get removes
    /// them.
    /// </summary>
    private static Hashtable CallBacks = new Hashtable();

    public enum PayResult
    {
        成功,
        失败,
        错误,
    }
   
    public enum ShareResult
    {
        成功,
        失败
    }

    public enum RestoreResult
    {
        成功,
        失败
    }

    public static string Set(CallBackInfo cbi)
    {
        if (cbi == null)
        {
            cbi = new CallBackInfo();
        }
        // The key comes from the object's hash code, so a hash of 12345 gives "id12345";
        // registering the same instance twice yields the same key and overwrites the entry.
        var key = "id" + cbi.GetHashCode();
        CallBacks[key] = cbi;
        return key;
    }

    public static CallBackInfo Get(string key, bool clear = true)
    {
        // A missing key reads as null and is replaced below by an empty CallBackInfo, so callers
        // can Run the result without a null check; by default the entry is removed, so a second
        // Get with the same key also returns an empty one.
        var cbi = (CallBackInfo)CallBacks[key];
        if (clear)
        {
            CallBacks.Remove(key);
        }
        if (cbi == null)
        {
            cbi = new CallBackInfo();
        }
        return cbi;
    }
}


public class CallBackInfo
{
    /// <summary>
    /// Maps result names to multicast Action delegates; a key that was never set reads as null.
    /// </summary>
    Hashtable callbacks = new Hashtable();

    public CallBackInfo()
    {
        
    }

    public void Set(string key, Action value)
    {
        callbacks[key] = value;
    }

    public Action Get(string key)
    {
        return (Action)callbacks[key];
    }

    public void Add(string key, Action value)
    {
        // Delegate addition treats a null left side as empty, so the first Add for a key just
        // stores value, and later ones chain after it in call order.
        Set(key, Get(key) + value);
    }
    public void Run(string key)
    {
        // A key with no handler is ignored rather than throwing.
        var func = (Action)callbacks[key];
        if (func != null)
        {
            func();
        }
    }
}

public class StatisticConstants
{
    /// <summary>
    /// Readable event names meant as customCode for UploadStatistic; OnLoadVideoFail passes
    /// literals equal to MAIN_AD_FAIL, SHOP_AD_FAIL and AD_OBTAIN_FAIL instead of these constants.
    /// </summary>
    public const string APP_LAUNCHER = "程序启动";
    public const string GAME_START = "游戏开始(包括每次重新开始)";
    public const string GAME_PAUSE = "游戏暂停";
    public const string GAME_SWITCH = "切出游戏";
    public const string ONE_MORE_LIFE_CLICK = "One More Life点击";
    public const string AD_OBTAIN_FAIL = "获取广告失败";
    public const string REVIVE_SUCCESS = "复活成功";
    public const string SHARE_CLICK = "分享点击";
    public const string TASK_CLICK = "任务点击";
    public const string SHOP_CLICK = "商城点击";
    public const string MAIN_AD_SUCCESS = "首页点击观看视频获取金币";
    public const string MAIN_AD_FAIL = "首页观看获取金币视频失败";
    public const string SHOP_PROP_CLICK = "商城中任意道具点击";
    public const string SHOP_PROP_BUG_SUCCESS = "商城道具购买成功";
    public const string SHOP_AD_CLICK = "商城广告点击";
    public const string SHOP_AD_FAIL = "商城广告播放失败";
}

public class AppUtils : MonoBehaviour
{
    /// <summary>
    /// Set in Start rather than Awake, so Instance is null for any code that runs before this
    /// component's Start.
    /// </summary>
    private static AppUtils _instance;

    public static AppUtils Instance
    {
        get { return _instance; }
    }

    public static string shop_video_id = "12282_79424";
    public static string death_video_id = "12282_20153";
    public static string main_video_id = "12282_63224";
    public static string game_banner_id = "12282_75572";

    public enum OperateType
    {
        SHOW = 1,   //展示
        CLICK = 2,  //点击
        OPEN = 5,   //打开应用
        LOGIN = 9,  //登录
        DROPOUT = 10, //退出
        REGISTERED=11 //注册
    }

    AndroidJavaObject batActivity;
    AndroidJavaClass statisticManager;
    AndroidJavaClass adController;
    void Awake()
    {
        // The Java handles are created only on Android; elsewhere they stay null, and the null
        // checks in the upload, video and banner methods rely on this to skip the call.
        if (Application.platform.Equals(RuntimePlatform.Android))
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            batActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");

            statisticManager = new AndroidJavaClass("com.batmobi.StatisticManager");
            adController = new AndroidJavaClass("com.batmobi.AdController");
        }
    }

    void Start()
    {
        _instance = this;
        // Renames the GameObject so it can be found by the exact name AppUtils.
        name = "AppUtils";
    }


    void Update()
    {

    }


    /// <summary>
    /// Returns the enum's numeric value, so LOGIN gives 9; the default arm maps any undefined value
    /// to CLICK, which is 2.
    /// </summary>
    private int GetOperateTypeValue(OperateType operateType)
    {
        switch (operateType)
        {
            case OperateType.SHOW:
                return (int)OperateType.SHOW;
            case OperateType.CLICK:
                return (int)OperateType.CLICK;
            case OperateType.OPEN:
                return (int)OperateType.OPEN;
            case OperateType.LOGIN:
                return (int)OperateType.LOGIN;
            case OperateType.DROPOUT:
                return (int)OperateType.DROPOUT;
            case OperateType.REGISTERED:
                return (int)OperateType.REGISTERED;
            default:
                return (int)OperateType.CLICK;
        }
    }

    /// <summary>
    /// 上传统计事件
    /// </summary>
    /// <param name="customCode">自定义code码</param>
    /// <param name="operateType">操作类型</param>
    public void UploadStatistic(string customCode, OperateType operateType)
    {
        if (statisticManager != null)
        {
            statisticManager.CallStatic("uploadStatistic", customCode, GetOperateTypeValue(operateType));
        }
    }

    /// <summary>
    /// 上传统计事件
    /// </summary>
    /// <param name="channel">应用渠道编号</param>
    /// <param name="customCode">自定义code码</param>
    /// <param name="senderId">senderId是权限验证用户财务统计标识,由后台提供,详询TD业务支撑</param>
    /// <param name="operateType">操作类型</param>
    /// <param name="tabCategory">自定义标签分类(用于同一code码需要区分不同分类的情况)</param>
    /// <param name="remarks">自定义token参数([*key1,value1]|[key2,value2]|........)</param>
    /// <param name="type">应用类型(1=Android,2=IOS)</param>
    public void UploadStatistic(string channel, string customCode, string senderId, OperateType operateType, string tabCategory, string remarks, string type)
    {
        if (statisticManager != null)
        {
            // CallStatic picks the Java method by its argument types, so the seven values go in
            // the order documented above, with operateType sent as an int.
            statisticManager.CallStatic("uploadStatistic", channel, customCode, senderId, GetOperateTypeValue(operateType), tabCategory, remarks, type);
        }
    }

    public void LoadVedio(string placementId)
    {
        // Checks batActivity rather than adController; Awake sets both together, so one being
        // non-null means both are.
        if (batActivity != null)
        {
            adController.CallStatic("loadVideo", placementId);
        }
    }

    public void PlayVedio(string placementId)
    {
        if (batActivity != null)
        {
            adController.CallStatic("playVideo", placementId);
        }
    }

    public void OnVideoStart(string placementId)
    {
        // Placement IDs are compared exactly against the static fields; an ID that matches none of
        // them is ignored.
        if (placementId.Equals(main_video_id))
        {
            MainMenuView.Instance.OnReward();
        }
        else if (placementId.Equals(shop_video_id))
        {
            ShopView.Instance.OnReward();
        }
        else if (placementId.Equals(death_video_id))
        {
            GameSettlementView2.Instance.OnRevive();
        }
    }
    public void OnLoadVideoFail(string placementId) //拉取视频广告失败回调方法
    {
        Debug.Log("OnLoadVideoFail:" + placementId);
        // Each failing placement records its own statistic, but only the death placement also ends
        // the settlement flow through OnOver.
        if (placementId.Equals(main_video_id))
        {
            Instance.UploadStatistic("首页观看获取金币视频失败",AppUtils.OperateType.CLICK);
        }
        else if (placementId.Equals(shop_video_id))
        {
            Instance.UploadStatistic("商城广告播放失败", AppUtils.OperateType.CLICK);
        }
        else if (placementId.Equals(death_video_id))
        {
            Instance.UploadStatistic("获取广告失败", AppUtils.OperateType.CLICK);
            Debug.Log("OnOver:");
            GameSettlementView2.Instance.OnOver();
        }
    }
    public void LoadBanner(string placementId)
    {
        if (batActivity != null)
        {
            //banner
            adController.CallStatic("loadBanner", placementId);
        }

        // Logs on every platform, even when no Java call was made.
        Debug.Log("LoadBanner");

    }

    public void HideBanner(string placementId)
    {
        if (batActivity != null)
        {
            //banner
            adController.CallStatic("hideBanner", placementId);
        }

        Debug.Log("HideBanner");

    }


    public void Share()
    {
        if (Application.platform.Equals(RuntimePlatform.Android))
        {
            this.ShowToastOnUiThread();
        }
    }
    //android 显示提示框
    AndroidJavaObject currentActivity;
    private const string msg = "Coming soon!";
    private void ShowToastOnUiThread()
    {

        AndroidJavaClass UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        // Stored in a field because ShowToast runs later as a runnable and needs the activity, so
        // this assignment must happen before runOnUiThread.
        currentActivity = UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaRunnable javaRunnable = new AndroidJavaRunnable(ShowToast);//new (void func)委托方式调用ShowToast方法
        // Android toasts are created on the UI thread, so ShowToast is handed to runOnUiThread
        // instead of being called directly from Unity's thread.
        currentActivity.Call("runOnUiThread", javaRunnable);//在UI线程中运行ShowToast
    }
    void ShowToast()
    {
        AndroidJavaClass Toast = new AndroidJavaClass("android.widget.Toast");
        // makeText takes the activity as context, the fixed msg text and the LENGTH_SHORT duration
        // read from the Java class.
        AndroidJavaObject javaFun = Toast.CallStatic<AndroidJavaObject>("makeText", currentActivity, msg, Toast.GetStatic<int>("LENGTH_SHORT"));
        javaFun.Call("show");
    }
}
