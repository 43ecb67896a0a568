/*
 * In-game HUD: Update redraws coins, best score, round and score every frame from GameData and
 * GameControl2.Instance. Start logs a statistic, preloads the revive video and shows a banner,
 * which OnDestroy hides again.
 */
using static CallBackManager;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class GameView2 : View<GameView2>
{
	public	Text	coinText;

	public	Text	passCountText;

	public	Text	bestScoreText;

	public	Text	scoreText;

	void	OnDestroy(){
		base.OnDestroy ();
		AppUtils.Instance.HideBanner (AppUtils.game_banner_id);
		TJSDK.ShowBanner (false);

	}
	void	Start(){
		base.Start ();

		AppUtils.Instance.UploadStatistic ("游戏开始(包括每次重新开始)",AppUtils.OperateType.CLICK);
        AppUtils.Instance.LoadVedio(AppUtils.death_video_id);


		AppUtils.Instance.LoadBanner (AppUtils.game_banner_id);
		TJSDK.ShowBanner (true);

	}
	void	Update(){
		coinText.text = GameData.Coin.ToString ();
		bestScoreText.text = GameData.BBTMaxScore.ToString ();
		passCountText.text = string.Format (LanguageManager.Get ("Round {0}"),GameControl2.Instance.passRow);
		scoreText.text = GameControl2.Instance.score.ToString ();
	}
	public	void	Pause(){
		// Creating the pause view is enough, because its own Start stops time.
		View<GamePauseView2>.GetInstance ();
	}
}
