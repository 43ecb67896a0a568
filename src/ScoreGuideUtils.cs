using UnityEngine;

public class ScoreGuideUtils : MonoBehaviour {

	//app name
	public static string AppName = string.Empty;

	//version name
	public static string VersionName = string.Empty;

	//version code
	public static int VersionCode = 1;

	//true:dialog show, false:dialog not show. default is true
	public static bool CanShowScoreGuide
	{
		get{
			//because the int default is 0, so if value get is 0, it should return true
			return PlayerPrefs.GetInt("CanShowScoreGuide", 0) < 1;
		}
		set{
			if(value)
			{
				PlayerPrefs.SetInt("CanShowScoreGuide", 0);
			}
			else
			{
				PlayerPrefs.SetInt("CanShowScoreGuide", 1);
			}
		}
	}
	//current open game times. default is 0 
	public static int OpenGametimes
	{
		get{
			return PlayerPrefs.GetInt("OpenGametimes", 0);
		}
		set{	
			PlayerPrefs.SetInt("OpenGametimes", value);
		}
	}
	//the game count that will be next show dialog
	public static int NextOpenGameNum
	{
		get{
			// With no saved value the first prompt falls on the third counted launch.
			return PlayerPrefs.GetInt("NextOpenGameNum", 3);
		}
		set{
			PlayerPrefs.SetInt("NextOpenGameNum", value);
		}
	}

	//is the fisrt time
	public static bool IsFirstTime()
	{
		return OpenGametimes == 3;
	}
	//is the second time
	public static bool IsSecondTime()
	{
		// Any prompt after the first, i.e. when a deferred NextOpenGameNum has been reached.
		return OpenGametimes > 3 && OpenGametimes == NextOpenGameNum;
	}
	//show dialog
	public static void ShowScoreDialog(Transform parentTransform)
	{
		// The launch count only grows while prompting is allowed, so it freezes once prompting is
		// turned off.
		if (CanShowScoreGuide) {
			OpenGametimes += 1;
			if (OpenGametimes == NextOpenGameNum) {
				// App name and version are fetched before the dialog so its title and feedback
				// subject can use them; off Android the defaults stay.
				GetAppInfo();
					GameObject instance = Instantiate (Resources.Load<GameObject> ("ScoreGuide/Prefabs/ScoreDialog"));
					instance.transform.SetParent (parentTransform, false);
			}
		}
	}

	//show feedback
	public static void ShowFeedbackDialog(Transform parentTransform,int scoreNum)
	{
		GameObject instance = Instantiate (Resources.Load<GameObject> ("ScoreGuide/Prefabs/FeedbackDialog"));
		FeedbackDialogCtrl control = instance.GetComponent<FeedbackDialogCtrl>();
		// SetScoreNum runs before parenting, so the dialog text is set before it is shown.
		control.SetScoreNum(scoreNum);
		instance.transform.SetParent (parentTransform, false);
	}
	//get app info
	public static void GetAppInfo()
	{
		if (Application.platform.Equals(RuntimePlatform.Android))
		{
			AndroidJavaObject currentActivity = new AndroidJavaClass ("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject> ("currentActivity"); 
			AndroidJavaClass GoUtils = new AndroidJavaClass("com.batmobi.GoogleMarketUtils");
			AppName = GoUtils.CallStatic<string>("getAppName", currentActivity);
			VersionName = GoUtils.CallStatic<string>("getVersionName", currentActivity);
			VersionCode = GoUtils.CallStatic<int>("getVersionCode", currentActivity);
		}
	}
}
