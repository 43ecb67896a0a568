/*
 * End-of-game result screen. Start clears saved progress, raises the stored best round, score and
 * combo to this game's values when they are higher, then counts the current values up from zero
 * over 1.2 seconds. If GameControl2 reports no revive yet, a pulsing revive panel counts down five
 * seconds in FixedUpdate before the restart and home buttons replace it; otherwise those buttons
 * show at once. The revive and reward buttons play a rewarded video, and OnRevive or OnOver remove
 * this view before handing control back to GameControl2.
 */
using static CallBackManager;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class GameSettlementView2 : View<GameSettlementView2>
{
  
    /// <summary>
    /// Set in Awake before the base Awake parents this view under the main canvas.
    /// </summary>
    private static GameSettlementView2 instance = null;
    public static GameSettlementView2 Instance
    {
        get{return instance;}
    }

    public  Text coinText;

	public	Text	scoreText;

	public	Text	bestText;

	public	Text	currentRound;
	public	Text	currentScore;
	public	Text	currentCombo;

	public	Text	bestRound;
	public	Text	bestScore;
	public	Text	bestCombo;

	public	Text	reviveTimeText;
	public  GameObject scoreNew;
	public  GameObject roundNew;
	public  GameObject comboNew;

    public  GameObject reviveGO;

    public  CanvasGroup tapInfo;

	public	GameObject restartBtn;
	public	GameObject homeBtn;

    public  Image soundImage;

    /// <summary>
    /// Kept so OnDestroy can kill them; the pulse loops forever and would otherwise keep animating
    /// a destroyed transform.
    /// </summary>
    private Tweener t1;
    private Tweener t2;
    private Tweener t3;
    private Sequence pulse;

    /// <summary>
    /// Seconds left to accept a revive; FixedUpdate counts it down only while the revive panel is
    /// active.
    /// </summary>
    float waitReviveTime = 5;

    private void OnDestroy()
    {
        if (t1 != null)
        {
            t1.Kill();
        }
        if (t2 != null)
        {
            t2.Kill();
        }
        if (t3 != null)
        {
            t3.Kill();
        }
        if (pulse != null)
        {
            pulse.Kill();
        }
    }

    private void Awake()
    {
		instance = this;
        base.Awake();
    }

	/// <summary>
	/// Static, so it counts Home presses across every settlement screen for as long as the app
	/// runs.
	/// </summary>
	static	int times=0;
	private void Start()
	{
		GameData.ClearGameProgress ();
        base.Start();

        

		// Bests are written before Refresh so the best fields already include this game, e.g. a
		// stored best of 40 and a score of 55 shows 55.
		if (GameData.BBTMaxRound < GameControl2.Round)
			GameData.BBTMaxRound = GameControl2.Round;
        if (GameData.BBTMaxScore < GameControl2.Score)
            GameData.BBTMaxScore = GameControl2.Score;
        if (GameData.BBTMaxCombo < GameControl2.Combo)
            GameData.BBTMaxCombo = GameControl2.Combo;
        Refresh();

        int number1 = 0;
        // Each counter tweens a local int from 0 to the final value over 1.2 s and writes it on
        // every update, so the text rolls up.
        t1 = DOTween.To(() => number1, (x) => number1 = x, GameControl2.Score, 1.2f)
            .OnUpdate(() =>
            {
                currentScore.text = "" + number1;
            });
        int number2 = 0;
        t2 = DOTween.To(() => number2, (x) => number2 = x, GameControl2.Round, 1.2f)
            .OnUpdate(() =>
            {
                currentRound.text = "" + number2;
            });
        int number3 = 0;
        t3 = DOTween.To(() => number3, (x) => number3 = x, GameControl2.Combo, 1.2f)
            .OnUpdate(() =>
            {
                currentCombo.text = "" + number3;
            });
        // After a revive the panel is not offered again, and the leave buttons show at once.
        if (GameControl2.Instance.revived)
        {
            reviveGO.SetActive(false);
			restartBtn.SetActive (true);
			homeBtn.SetActive (true);
        }
        else
        {
			homeBtn.SetActive (false);
            reviveGO.SetActive(true);
			restartBtn.SetActive (false);

        }
        // Starting at 0.95 makes the looping sequence swing the scale 0.95 → 1.05 → 0.95 every 0.6
        // s.
        reviveGO.transform.localScale = Vector3.one * 0.95f;
        pulse = DOTween.Sequence()
            .Append(reviveGO.transform.DOScale(Vector3.one * 1.05f, 0.3f))
            .Append(reviveGO.transform.DOScale(Vector3.one * 0.95f, 0.3f))
            .SetLoops(-1);
     

        TJSDK.SubmitScore("YOUR_LEADERBOARD_ID", GameData.BBTMaxScore);
    }
	public  override void Refresh()
    {
        base.Refresh();
        bestRound.text = GameData.BBTMaxRound.ToString();
        bestScore.text = GameData.BBTMaxScore.ToString();
        bestCombo.text = GameData.BBTMaxCombo.ToString();
    }
	public	void	Home()
	{

		times++;
		ViewTransition.Fade (() => {
			MyCanvas.Main.ReturnRoot();
		});
		// times is raised before this check, so the 3rd, 6th and 9th presses show an interstitial;
		// it is shown now, before the fade callback runs.
		if(times%3==0)TJSDK.ShowInterstitial(null);
	}

    public  void Replay()
    {
        ViewTransition.Fade(() =>
        {
            MyCanvas.Main.ReturnRoot();
            MyCanvas.Main.IntoView(GameView2.Info);

        });
		// Progress is cleared right away, while the return to root and the reload of GameView2
		// happen later in the fade callback.
		GameData.ClearGameProgress ();
    }
    public void Shop()
    {
        ViewTransition.Fade(() =>
        {
            View<ShopView>.Create();
        });
    }
    public  void Share()
    {
        TJSDK.Share(null);   
    }
    public void AdReward()
    {
		AppUtils.Instance.PlayVedio (AppUtils.death_video_id);
    }
    public void OnReward()
    {
        GameData.ChangeCoin(20);
        Refresh();
    }
    public  void GameCenter()
    {
        TJSDK.ShowRanking("YOUR_LEADERBOARD_ID");
    }
    public void Sound()
    {
        SoundManager.SoundState = !SoundManager.SoundState;
        Refresh();
    }
    /// <summary>
    /// Removes this screen first, then asks GameControl2 to revive the run.
    /// </summary>
    public void OnRevive()
    {

		AppUtils.Instance.UploadStatistic ("复活成功",AppUtils.OperateType.CLICK);
        MyCanvas.Main.RemoveCurrentView();
        Debug.Log("OnRevive" + GameControl2.Instance);
        GameControl2.Instance.DoRevive();
    }
    public void OnOver()
    {
        MyCanvas.Main.RemoveCurrentView();
        GameControl2.Instance.DoOver();
    }
    /// <summary>
    /// Disabling the component stops FixedUpdate, so the revive countdown freezes while the video
    /// plays.
    /// </summary>
    public void Revive()
    {

		AppUtils.Instance.UploadStatistic ("One More Life点击",AppUtils.OperateType.CLICK);
        enabled = false;
		AppUtils.Instance.PlayVedio (AppUtils.death_video_id);



    }
    void FixedUpdate()
    {

        // The label is rounded, e.g. 4.6 s left shows "5". Once the time reaches 0, the panel
        // hides, the leave buttons appear and the component disables itself so this no longer
        // runs.
        if (reviveGO.activeSelf)
        {
           
            waitReviveTime -= Time.fixedDeltaTime;
            if (waitReviveTime > 0)
            {
                reviveTimeText.text = waitReviveTime.ToString("0");
            }
            else
            {
                enabled = false;
                reviveGO.SetActive(false);
				restartBtn.SetActive (true);
                homeBtn.SetActive(true);
            }
        }
    }
}
