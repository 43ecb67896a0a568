/*
 * Shop screen with coin purchases and a rewarded video that unlocks again after a wait kept in
 * GameData as hours and minutes. On open and on resume, RemainTime subtracts the minutes passed
 * since the saved LastDate ticks, and while the shop is open the CountDown coroutine takes off one
 * minute every sixty one-second ticks. LastDate is saved on pause and on destroy so time spent
 * away can be subtracted later. Claiming the reward restarts the wait at 3h59m.
 */
using System.Collections;
using UnityEngine.UI;
using static CallBackManager;
using UnityEngine;
using DG.Tweening;
using System;

public class ShopView : View<ShopView>
{
    static ShopView instance;
    public ShopThemeItem[] themeItems;
	public	Text	coinText;


	public	GameObject	VideoBtn;
	public	GameObject	VideoImg;
	public	GameObject	VideoRemainText;

	public static ShopView Instance
	{
		get { return instance; }
	}
	private int min;
	/// <summary>
	/// Seconds counted toward the next minute by CountDown; reset to 0 when a new wait starts.
	/// </summary>
	private int cnt = 0;
	protected	void	Awake(){
		instance = this;
		base.Awake ();
	}
    protected void Start()
    {
		base.Start ();

		// The video is preloaded only when already unlocked.
		if (GameData.VideoAvailable == 1) {
			AppUtils.Instance.LoadVedio (AppUtils.shop_video_id);
		}
		RemainTime ();
		StartCoroutine (CountDown ());
        Refresh();
    }
	
	void	OnDestroy(){
		base.OnDestroy ();
		GameData.LastDate =System.DateTime.Now.Ticks.ToString();
	}
	/// <summary>
	/// Pausing stores when the app was left; resuming subtracts the time away and redraws.
	/// </summary>
	void	OnApplicationPause(bool state){
		if (state) {
			GameData.LastDate =System.DateTime.Now.Ticks.ToString();
		} else {
			RemainTime ();
			Refresh();
		}
	}
	void	Update(){

	}

    public  override  void    Refresh()
    {
        base.Refresh();
        if (themeItems != null)
            foreach (ShopThemeItem e in themeItems)
                e.Refresh();

		coinText.text=GameData.Coin.ToString();
		// VideoAvailable 1 means unlocked: show the play image and enable the button, otherwise
		// show the remaining time and disable it.
		if (GameData.VideoAvailable == 1) {

			VideoImg.SetActive (true);
			VideoRemainText.SetActive (false);

			VideoBtn.GetComponent<Button> ().interactable = true;
		} else {
			VideoImg.SetActive (false);
			VideoRemainText.SetActive (true);
			VideoBtn.GetComponent<Button> ().interactable = false;
			SetTime ();
		}
	
    }
    
	public void RemainTime(){
		// Whole minutes since the saved ticks; e.g. 90 minutes away cuts 1h30m off the wait.
		long ss = DateTime.Now.Ticks - long.Parse(GameData.LastDate);
		min = (int)(ss/TimeSpan.TicksPerMinute);
		// Remaining wait in minutes, e.g. 3h59m with 300 minutes away gives 239 - 300 = -61, which
		// unlocks the video and leaves the hour and minute unchanged.
		int i = GameData.RemainHour * 60 + GameData.RemainMinute - min;
		if (i <= 0) {
			GameData.VideoAvailable = 1;
		} else {
			GameData.RemainHour = i / 60;
			GameData.RemainMinute = i % 60;
			SetTime ();
		}
	}
	public void SetTime(){
		VideoRemainText.GetComponent<Text> ().text = "Remain " +GameData.RemainHour+"h "+GameData.RemainMinute+"m to unlock";
	}
	IEnumerator	CountDown(){
		while (true) {
			if (cnt >= 60) {
				// This tick is the first of the next minute.
				cnt = 1;
				// The wait ends at 0h1m instead of reaching 0h0m; at 1h0m the last branch gives
				// 0h59m.
				if (GameData.RemainHour == 0 && GameData.RemainMinute == 1) {
					GameData.VideoAvailable = 1;
				}
				else if(GameData.RemainMinute>0)GameData.RemainMinute -- ;
				else {
					GameData.RemainMinute = 59;GameData.RemainHour--;
				}
				Refresh ();
			} else {
				cnt++;
			}
			yield return new WaitForSeconds (1f);
		}
	
	}

    public override void ReturnLastView()
    {
		ViewTransition.Fade(() =>
			{
				MyCanvas.Main.ReturnRoot();
            });
    }
	Tween	coinTween=null;
	public	void	DoCoin()
	{
		// Killing a running punch and resetting the scale first stops repeated calls from leaving
		// the text enlarged.
		if (coinTween != null) {
			coinTween.Kill ();
			coinText.transform.localScale = Vector3.one;
		}
		coinTween = coinText.transform.DOPunchScale (Vector3.one * 0.3f, 0.6f, 10, 1).OnComplete (() => {
			coinText.transform.localScale = Vector3.one;
			});
	}

	public	void	AdReward()
	{
		AppUtils.Instance.PlayVedio(AppUtils.shop_video_id);

	}
	public	void	OnReward()
	{
		AppUtils.Instance.UploadStatistic ("商城广告点击",AppUtils.OperateType.CLICK);
		GameData.ChangeCoin (20);
		GameData.DailyRewardDate = DateTime.Now.Date;
		// With the wait at 3h59m and cnt at 0, CountDown removes the first minute after 60 ticks.
		GameData.RemainHour = 3;
		GameData.RemainMinute = 59;
		GameData.VideoAvailable = 0;

		cnt =0;
		Refresh ();
	}
	public	void	Pay200()
	{
		CallBackInfo callback = new CallBackInfo();
        // Callbacks are keyed by the PayResult name; on success coins are added, the view redraws,
        // and the price is added to the purchase total.
        callback.Add(PayResult.成功.ToString(), () =>
        {
            Debug.Log("支付成功");
            GameData.ChangeCoin(200);
            Refresh();
			GameData.PurchaseAmount += 0.99f;
		});
        callback.Add(PayResult.失败.ToString(), () =>
        {
            Debug.Log("支付失败");
        });
        TJIAP.Purchase(TJIAP.PurchaseType._200coins, callback);
	}
	public	void	Pay500()
	{
		CallBackInfo callback = new CallBackInfo();
        callback.Add(PayResult.成功.ToString(), () =>
        {
            Debug.Log("支付成功");
            GameData.ChangeCoin(500);
            Refresh();
			GameData.PurchaseAmount += 1.99f;
        });
        callback.Add(PayResult.失败.ToString(), () =>
        {
            Debug.Log("支付失败");
        });
        TJIAP.Purchase(TJIAP.PurchaseType._500coins, callback);
	}

	public	void	Pay900()
	{
		CallBackInfo callback = new CallBackInfo();
		callback.Add(PayResult.成功.ToString(), () =>
			{
				Debug.Log("支付成功");
				GameData.ChangeCoin(900);
				Refresh();
				GameData.PurchaseAmount += 2.99f;
			});
		callback.Add(PayResult.失败.ToString(), () =>
			{
				Debug.Log("支付失败");
			});
		TJIAP.Purchase(TJIAP.PurchaseType._900coins, callback);
	}
}
