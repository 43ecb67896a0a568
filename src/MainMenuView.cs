/*
 * Title screen. Start preloads the main rewarded video only when today is later than the stored
 * daily-reward date, calls Refresh, starts endless tap-hint and ball-bounce loops, and may show a
 * rating prompt. Refresh uses the same date test to choose between the reward button and the
 * bouncing ball, so claiming the reward swaps them until the next day. The other buttons fade into
 * the game, rank or shop views, or call platform services.
 */
using UnityEngine.UI;
using static CallBackManager;
using UnityEngine;
using DG.Tweening;
using System;
public class MainMenuView : View<MainMenuView>
{
    static MainMenuView instance;
    public Image soundImage;
    public CanvasGroup tapInfo;
    public GameObject rewardGO;
	public GameObject ballGO;
	public	Text	bestRound;
    public  static MainMenuView Instance
    {
        get { return instance; }
    }
	protected	void	Awake(){
		base.Awake ();
        instance = this;
	}
	// Use this for initialization
	protected	void	Start ()
	{

		base.Start ();
		// Only dates are compared, so a reward claimed at 23:59 is available again at 00:00.
		if (DateTime.Now.Date > GameData.DailyRewardDate) {
			AppUtils.Instance.LoadVedio (AppUtils.main_video_id);
		}
		
		Refresh ();
        DOTween.Sequence().Append(tapInfo.DOFade(0.1f, 0.9f)).Append(tapInfo.DOFade(1f, 0.9f)).SetLoops(-1);
        // The ball shifts down 50 first; the jump then targets the shifted position with a
        // 100-high arc that repeats every 0.7 s.
        ballGO.transform.localPosition += Vector3.down * 50;
        ballGO.transform.DOLocalJump(ballGO.transform.localPosition, 100, 1, 0.7f).SetLoops(-1);
		ScoreGuideUtils.ShowScoreDialog (MyCanvas.Main.transform);
    }
	void	Update ()
    {
        // Escape is the Android back key, so pressing back on the menu quits the app.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
        }
    }
	
	public override	void Refresh()
	{
        base.Refresh();
        if (SoundManager.SoundState)
        {

            soundImage.transform .gameObject .SetActive(true);
        }
        else
        {
            
			soundImage.transform .gameObject .SetActive(false);
        }
		if (DateTime.Now.Date > GameData.DailyRewardDate) {
			rewardGO.SetActive (true);
			ballGO.SetActive (false);
		} else {
			rewardGO.SetActive (false);
			ballGO.SetActive (true);
		}

		bestRound.text = GameData.BBTMaxRound.ToString ();
	}
    public void StartGame()
    {
        ViewTransition.Fade(() =>
        {
            MyCanvas.Main.IntoView(GameView2.Info);
		});
		// Counted immediately, even though the game view opens later in the fade callback.
		GameData.GameCount ++;
    }

	public	void	Mode2()
	{
		ViewTransition.Fade (() => {
			MyCanvas.Main.IntoView (View<GameView2>.Info);
		});
		GameData.GameCount ++;
	}
	public	void	Rank()
	{

		AppUtils.Instance.UploadStatistic ("任务点击",AppUtils.OperateType.CLICK);
		ViewTransition.Fade(() =>
			{
				MyCanvas.Main.IntoView(RankView.Info);
			});
	}
    public void    Shop()
    {
		AppUtils.Instance.UploadStatistic ("商城点击",AppUtils.OperateType.CLICK);
		ViewTransition.Fade(() =>
            {
                MyCanvas.Main.IntoView(ShopView.Info);
            });
    }
	public	void	GameCenter()
	{
		TJSDK.ShowRanking("YOUR_LEADERBOARD_ID");
	}

    public  void    Share()
    {

		AppUtils.Instance.UploadStatistic ("分享点击",AppUtils.OperateType.CLICK);
        AppUtils.Instance.Share();
    }
    public void Comment()
    {
    }

    public  void    Sound()
    {
        SoundManager.SoundState = !SoundManager.SoundState;
        Refresh();
    }
    public void ADReward()
    {
		AppUtils.Instance.PlayVedio(AppUtils.main_video_id);
	}
	public	void	OnReward()
	{
		AppUtils.Instance.UploadStatistic ("首页点击观看视频获取金币",AppUtils.OperateType.CLICK);
		GameData.ChangeCoin (20);
		// Recording today's date hides the reward button on the next Refresh until tomorrow.
		GameData.DailyRewardDate = DateTime.Now.Date;
		Refresh ();
	}
}
