/*
 * Five-star rating dialog. Each star button stores its score, shows a tip, fills the stars up to
 * the chosen one and enables Confirm. Confirm writes the persisted score-guide settings according
 * to whether this is the first or a later prompt. It then opens the feedback dialog under the same
 * parent with the score and destroys itself. Close changes settings without opening feedback.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreDialogCtrl : MonoBehaviour {
	public GameObject mScoreDialog;
	//tips
	public Text mScoreTips;
	public Text mScoreTitleText;
	public Image mScoreImage1;
	public Image mScoreImage2;
	public Image mScoreImage3;
	public Image mScoreImage4;
	public Image mScoreImage5;
	//btn
	public Button mConfirmBtn;
	
	bool mIsFiveStar;
	bool mOnTouch;

	int mScoreNum;

	//show image
	private Sprite pressSprite;
	private Sprite unpressSprite;
	// Use this for initialization
	void Start () {
		// The star sprites are loaded once here and shared by every star button.
		pressSprite = Resources.Load("ScoreGuide/Textures/feedback_press", typeof(Sprite)) as Sprite;
		unpressSprite = Resources.Load("ScoreGuide/Textures/feedback_unpress", typeof(Sprite)) as Sprite;
		//initial btn state false
		mConfirmBtn.interactable = false;

		mScoreTitleText.text = "What's your rating on " + ScoreGuideUtils.AppName;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	//star 1
	public void OnClickImage_1()
	{
		mScoreNum = 1;
		mScoreTips.text = "Strongly dislike!";
		mScoreImage1.overrideSprite = pressSprite;
		mScoreImage2.overrideSprite = unpressSprite;
		mScoreImage3.overrideSprite = unpressSprite;
		mScoreImage4.overrideSprite = unpressSprite;
		mScoreImage5.overrideSprite = unpressSprite;
		mConfirmBtn.interactable = true;
	}
	//star 2
	public void OnClickImage_2()
	{
		mScoreNum = 2;
		mScoreTips.text = "Dislike";
		mScoreImage1.overrideSprite = pressSprite;
		mScoreImage2.overrideSprite = pressSprite;
		mScoreImage3.overrideSprite = unpressSprite;
		mScoreImage4.overrideSprite = unpressSprite;
		mScoreImage5.overrideSprite = unpressSprite;
		mConfirmBtn.interactable = true;
	}
	//star 3
	public void OnClickImage_3()
	{
		mScoreNum = 3;
		mScoreTips.text = "Neitheher like or dislike";
		mScoreImage1.overrideSprite = pressSprite;
		mScoreImage2.overrideSprite = pressSprite;
		mScoreImage3.overrideSprite = pressSprite;
		mScoreImage4.overrideSprite = unpressSprite;
		mScoreImage5.overrideSprite = unpressSprite;
		mConfirmBtn.interactable = true;
	}
	//star 4
	public void OnClickImage_4()
	{
		mScoreNum = 4;
		mScoreTips.text = "Like";
		mScoreImage1.overrideSprite = pressSprite;
		mScoreImage2.overrideSprite = pressSprite;
		mScoreImage3.overrideSprite = pressSprite;
		mScoreImage4.overrideSprite = pressSprite;
		mScoreImage5.overrideSprite = unpressSprite;
		mConfirmBtn.interactable = true;
	}
	//star 5
	public void OnClickImage_5()
	{
		mScoreNum = 5;
		mScoreTips.text = "Love it!";
		mScoreImage1.overrideSprite = pressSprite;
		mScoreImage2.overrideSprite = pressSprite;
		mScoreImage3.overrideSprite = pressSprite;
		mScoreImage4.overrideSprite = pressSprite;
		mScoreImage5.overrideSprite = pressSprite;
		mConfirmBtn.interactable = true;
	}
	public void OnClickConfirm()
	{
		// A second guard beside the disabled button: with no star chosen the score is still 0, so
		// the click is ignored.
		if (mScoreNum == 0) {
			return;
		}
		// First prompt: 1–2 stars turn the guide off, 3–4 postpone it five opens, and 5 stars
		// leaves the settings alone. For example, NextOpenGameNum 3 becomes 8, so the next prompt
		// comes on the 8th open.
		if (ScoreGuideUtils.IsFirstTime()) {
			if (mScoreNum == 1 || mScoreNum == 2) {
				ScoreGuideUtils.CanShowScoreGuide = false;	
			}
			else if (mScoreNum == 3 || mScoreNum == 4)
			{
				ScoreGuideUtils.NextOpenGameNum += 5;	
			}
		} else if (ScoreGuideUtils.IsSecondTime() && mScoreNum != 5) {
			ScoreGuideUtils.CanShowScoreGuide = false;	
		}
		ScoreGuideUtils.ShowFeedbackDialog (gameObject.transform.parent.transform, mScoreNum);
		Destroy (gameObject);
	}
	/// <summary>
	/// Dismissing the first prompt postpones it five opens, while dismissing the second turns the
	/// guide off.
	/// </summary>
	public void OnClickClose()
	{
		if (ScoreGuideUtils.IsFirstTime ()) {
			ScoreGuideUtils.NextOpenGameNum += 5;	
		} else if (ScoreGuideUtils.IsSecondTime ()) {
			ScoreGuideUtils.CanShowScoreGuide = false;	
		}
		Destroy (gameObject);
	}
}
