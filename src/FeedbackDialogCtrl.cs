/*
 * Shows the follow-up dialog after a star rating. SetScoreNum must be called first, since it sets
 * the score that the buttons branch on. Below 5 stars the dialog becomes a feedback request, and
 * its button opens an Android send-mail intent. At 5 stars the button calls a Java store helper
 * instead. Both buttons may update the persisted score-guide settings in ScoreGuideUtils, then
 * destroy the dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class FeedbackDialogCtrl : MonoBehaviour
{
	//title
	public Text mFeedbackTitle;
	//content
	public Text mFeedbackContent;
	//rate button text
	public Text mRateBtnText;
	//title image
	public Image mFeedbackTitleImage;

	//star number
	int mScoreNum;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	}
	/// <summary>
	/// ScoreGuideUtils.ShowFeedbackDialog calls this right after instantiating the dialog. At 5
	/// stars the prefab's own texts and title image are left untouched.
	/// </summary>
	public void SetScoreNum(int scoreNum)
	{
		this.mScoreNum = scoreNum;
		if(mScoreNum < 5)
		{
			mFeedbackTitle.text = "Help us to improve";
			mFeedbackContent.text = "Please leave your opinions about our app,we will reward you for your constructive feedback!";
			mRateBtnText.text = "Feedback";
			mFeedbackTitleImage.overrideSprite = Resources.Load("ScoreGuide/Textures/less_rating_bg", typeof(Sprite)) as Sprite;
		}
	}
	public void OnClickRateBtn()
	{
		if (mScoreNum < 5) {
			if (Application.platform.Equals(RuntimePlatform.Android))
			{
				AndroidJavaClass intent=new AndroidJavaClass("android.content.Intent");
				AndroidJavaObject intentObject = new AndroidJavaObject ("android.content.Intent"); 
				// The Java Intent setters return the Intent itself, which is why
				// Call<AndroidJavaObject> is used even though the result is discarded.
				intentObject.Call<AndroidJavaObject> ("setAction", intent.GetStatic<string> ("ACTION_SEND"));
				string[] receives = new string[1];
				receives[0] = "feedback@mail.example";
				intentObject.Call<AndroidJavaObject> ("putExtra", intent.GetStatic<string> ("EXTRA_EMAIL"), receives);
				// For example, AppName "Foo", VersionName "1.2" and VersionCode 7 give
				// "Foo_V1.2_VC7_FeedBack". GetAppInfo fills these values only on Android.
				string subject = ScoreGuideUtils.AppName + "_V" + ScoreGuideUtils.VersionName + "_VC" + ScoreGuideUtils.VersionCode + "_FeedBack";
				intentObject.Call<AndroidJavaObject> ("putExtra", intent.GetStatic<string> ("EXTRA_SUBJECT"), subject);
				intentObject.Call<AndroidJavaObject> ("setType", "plain/text");
				AndroidJavaClass UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
				AndroidJavaObject currentActivity = UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
				currentActivity.Call("startActivity",intentObject);
			}
		} else {
			if (Application.platform.Equals(RuntimePlatform.Android))
			{
				AndroidJavaObject currentActivity = new AndroidJavaClass ("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject> ("currentActivity"); 

				AndroidJavaClass GoUtils = new AndroidJavaClass("com.batmobi.GoogleMarketUtils");
				GoUtils.CallStatic("gotoGoogleMarket", currentActivity, true);
			}
		}
		// A 5-star rating on the second prompt turns the guide off for good. On the first prompt
		// nothing is persisted here.
		if (ScoreGuideUtils.IsSecondTime() && mScoreNum == 5)
		{	
			ScoreGuideUtils.CanShowScoreGuide = false;	
		}
		Destroy(gameObject);
	}
	/// <summary>
	/// Only the second prompt changes settings here: 5 stars postpones the next prompt by five more
	/// opens, and any other score turns the guide off.
	/// </summary>
	public void OnClickLaterBtn()
	{
		if (ScoreGuideUtils.IsSecondTime()) {
			if (mScoreNum == 5)
			{
				ScoreGuideUtils.NextOpenGameNum += 5;	
			}
			else
			{
				ScoreGuideUtils.CanShowScoreGuide = false;	
			}
		}
		Destroy (gameObject);
	}
}
