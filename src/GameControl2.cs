/*
 * Runs one round of the brick game from a single scene component. Update turns a mouse press into
 * an aim line and fires a volley through DoShot, and FixedUpdate keeps the aim fresh while the
 * button is held. Balls that reach the bottom trigger go back into readyBalls. When all of them
 * are back, delayAddBall merges any collected pickup balls, ends the turn, and then either adds a
 * row through AddLineBox or ends the game. Rows are built by AddBox and AddProp at positions
 * derived from passRow, and progress is saved one frame after each row change.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class GameControl2 : MonoBehaviour
{

	/// <summary>
	/// Set in Awake; delayAddBall and other scripts reach the controller through this static.
	/// </summary>
	static public GameControl2 Instance = null;

	public RectTransform ballContent;
	public RectTransform boxContent;
	public RectTransform propContent;
	public ShotPointer shotPointer;
	public Text ballNumText;
	public Image flashImage;

	static private Color BallColor = Color.red;

	/// <summary>
	/// shotted is set when a volley starts and cleared by the first real ball to return, so that
	/// ball's landing spot becomes the next shot position. shotting blocks aiming and firing until
	/// delayAddBall finishes the turn.
	/// </summary>
	private bool shotted = false;
	private bool shotting = false;
	/// <summary>
	/// Allows one split prop at a time: set when AddLineBox places one, cleared by DoOver and
	/// DoRevive.
	/// </summary>
	public bool hasSplitTool = false;

	public int ballThemeIndex = 0;

	public List<Box2> boxes = new List<Box2>();
	public List<Ball2> balls = new List<Ball2>();
	/// <summary>
	/// Balls resting at the shot position. A shot needs this to hold every ball in balls, and
	/// DoShot empties it one launch at a time.
	/// </summary>
	public List<Ball2> readyBalls = new List<Ball2>();
	public List<Prop> props = new List<Prop>();

	private GameObject pointerCenter = null;
	private Vector2 onTouchPosition;
	private bool onTouch = false;
	private float shotTime = 0;
	private Vector3 shotPower;
	/// <summary>
	/// Ball pickups hit this turn; delayAddBall waits until the same number of TempBall objects
	/// have landed.
	/// </summary>
	private int delayAddCount = 0;

	public static int Round = 0;

	/// <summary>
	/// Maps the mouse y into a centred 1280-unit range (bottom -640, top 640) and accepts only
	/// points below 530.
	/// </summary>
	private bool pointerRange {
		get {
			return (Input.mousePosition.y / Screen.height - 0.5f) * 1280 < 530;
		}
	}

	public Vector2 shotPosition = Vector2.down * 385f;

	private List<TempBall> tempBallList = new List<TempBall>();

	public static int Score = 0;
	public static int Combo = 0;

	/// <summary>
	/// Rows added so far. Each box and prop stores the passRow of its creation as Y, and new rows
	/// are placed and given HP from it.
	/// </summary>
	public int passRow;
	public int round;//总回合数
	public int score;
	public int combo;
	public bool revived;

	/// <summary>
	/// Grid cell size shared by AddBox, AddProp, CheckAddScatter and the Pos2Row/Pos2Col inverses.
	/// </summary>
	const float SpacingX = 100f;
	const float SpacingY = 100f;

	void Awake ()
	{
		Instance = this;
		// The grade colours are shuffled here, before Start or any box runs.
		RandomColorList ();
	}

	void Start ()
	{

		// SelectTheme is read as a single bit, so log2 gives its index (8 gives 3). The random
		// skin's index, 12, means pick at random among the unlocked themes 0..11 in ThemeList,
		// skipping bit 1.
		ballThemeIndex = (int)Mathf.Log (GameData.SelectTheme, 2);
		if (ballThemeIndex == (int)ShopThemeItem.ShopThemeType.random) {
			List<int> ballThemeList = new List<int> ();
			for (int i = 0; i < (int)ShopThemeItem.ShopThemeType.random; i++) {
				if (i != 1 && ((GameData.ThemeList & (1 << i)) > 0)) {
					ballThemeList.Add (i);	
				}
			}
			ballThemeIndex = ballThemeList [UnityEngine.Random.Range (0, ballThemeList.Count)];
		}

		Box2.GetDefaultGradeColor ();

		// Each game keeps its own best turn; a revive goes on in the same game.
		Combo = 0;


		if (NewPlayControl.NewPlayer) {
			NewPlayControl.OnGuideStart ();
		} else {
			GameData.LoadGameProgress ();
			// A loaded game with rows needs boxContent shifted down to match and its round
			// restored. A fresh game places the first ball and the first row.
			if (passRow > 0) { // 第二次开局
				boxContent.localPosition = Vector2.down * passRow * SpacingY;
				Round = passRow;
			} else //全新开局
				{
				AddBall (shotPosition);
				AddLineBox ();
			}
		}

	}

	void Update ()
	{
		if (MyCanvas.Main.CurrentView is GameView2) {
			if (NewPlayControl.isShowFade) {
				return;
			}
			if (Input.GetMouseButtonDown (0) && pointerRange && !shotting)//点击开始
			{
				onTouch = true;

				if (readyBalls.Count > 0) {
					shotPosition = readyBalls [0].transform.localPosition;
				}
				// The mouse is mapped into the same centred 720x1280 space as shotPosition. The
				// marker sits 5 units past the press, on the line leading away from the shot
				// position.
				Vector2 pos = new Vector2 ((Input.mousePosition.x / Screen.width - 0.5f) * 720, (Input.mousePosition.y / Screen.height - 0.5f) * 1280) - shotPosition;
				onTouchPosition = new Vector2 ((Input.mousePosition.x / Screen.width - 0.5f) * 720, (Input.mousePosition.y / Screen.height - 0.5f) * 1280) + pos.normalized * 5;
				if (pointerCenter == null)
					pointerCenter = PrefabManager.New ("PointerCenter");

				pointerCenter.transform.SetParent (transform, false);
				pointerCenter.transform.localPosition = onTouchPosition;
				pointerCenter.transform.position += Vector3.back;
				CheckPointerGO ();
			} else if (Input.GetMouseButtonUp (0)) {
				// Firing requires every ball to be back, a press that began in range, and a valid
				// aim.
				if (!shotting && readyBalls.Count == balls.Count && pointerRange && onTouch) {
					if (CheckPointerGO ()) {//判断手机坐标，方向
						StartCoroutine (DoShot (shotPower));
					}
				}
				// The marker is destroyed on every release, so the next press creates a fresh one.
				Destroy (pointerCenter);
				onTouch = false;
			}

			if (!shotting) {
				ShowBallNum ();
			}
		}
	}

	void FixedUpdate ()
	{
		if (MyCanvas.Main.CurrentView is GameView2) {
			if (shotting) {
				// Counts fixed-step seconds of the current volley; past 5 seconds flashImage is
				// shown in opaque white.
				shotTime += Time.fixedDeltaTime;
				if (shotTime > 5) {
					flashImage.gameObject.SetActive (true);
					flashImage.color = Color.white;
				}
			}
			// While the button is held, the aim is recomputed every physics step; otherwise the
			// aim line is hidden.
			if (onTouch && Input.GetMouseButton (0) && pointerRange && !shotting) {
				if (shotting) {
					return;
				}	
			
				CheckPointerGO ();}
			else {
				shotPointer.gameObject.SetActive (false);
			}
		}
	}
	//计算两点确定射线
	bool CheckPointerGO ()
	{
		// Needs at least one ready ball and an existing pointerCenter. Both callers reach this
		// only after the press has created the marker.
		shotPosition = readyBalls [0].transform.localPosition;
		Vector2 pos = new Vector2 ((Input.mousePosition.x / Screen.width - 0.5f) * 720, (Input.mousePosition.y / Screen.height - 0.5f) * 1280) - shotPosition;
		onTouchPosition = new Vector2 ((Input.mousePosition.x / Screen.width - 0.5f) * 720, (Input.mousePosition.y / Screen.height - 0.5f) * 1280) + pos.normalized * 5;


		Vector2 lp = new Vector2 ((Input.mousePosition.x / Screen.width - 0.5f) * 720, (Input.mousePosition.y / Screen.height - 0.5f) * 1280);

		if (lp.y > 530) {
			return false;
		}
		// onTouchPosition was just rebuilt from the current mouse, so dir is always 5 units along
		// shotPosition→mouse and the aim follows the pointer.
		Vector3 dir = onTouchPosition - lp;
		// Within 85° of straight up, power is 5 + clamp(P/80, 0, 3), where P is how much farther
		// the press marker is from shotPosition than the mouse is. Example: marker 400 away, mouse
		// 240 away, so P=160 and power=7, and the pointer gauge gets (7-5)/3≈0.67.
		if (Vector3.Angle (Vector3.up, dir) < 85) {

			Vector2 fp = new Vector2 (pointerCenter.transform.localPosition.x, pointerCenter.transform.localPosition.y);
			float P = (fp - shotPosition).magnitude - (lp - shotPosition).magnitude;
			shotPower = dir.normalized * (Mathf.Clamp ((P) / 80, 0, 3) + 5);
			shotPointer.gameObject.SetActive (true);
			shotPointer.transform.localPosition = shotPosition;
			shotPointer.transform.localRotation = Quaternion.Euler (0, 0, Mathf.Atan2 (dir.y, dir.x) * Mathf.Rad2Deg - 90);
			shotPointer.Set ((shotPower.magnitude - 5) / 3);
			ShowBallNum ();
			return true;
		} else if (Vector3.Angle (Vector3.up, dir) > 95) {
			Vector3 _p = lp - onTouchPosition;

			Vector3 dir_ = new Vector3 (-_p.x, _p.y);
			float P = 3;
			shotPower = dir_.normalized * (Mathf.Clamp (P, 0, 3) + 5);
			shotPointer.gameObject.SetActive (true);
			shotPointer.transform.localPosition = shotPosition;
			shotPointer.transform.localRotation = Quaternion.Euler (0, 0, Mathf.Atan2 (dir_.y, dir_.x) * Mathf.Rad2Deg - 90);
			shotPointer.Set ((shotPower.magnitude - 5) / 3);
			ShowBallNum ();
			return true;
		} else {
			shotPointer.gameObject.SetActive (false);
			ballNumText.gameObject.SetActive (false);
			return false;
		}
	}

	void ShowBallNum ()
	{
		
		ballNumText.gameObject.SetActive (true);
		// The counter floats 50 units above the shot position.
		ballNumText.transform.localPosition = (shotPosition + Vector2.up * 50f);
		ballNumText.text = "x" + readyBalls.Count;

	}

	/// <summary>
	/// Launches every ball along dir, 0.1 s apart, and counts the label down to 0. It iterates a
	/// snapshot, so balls added mid-volley by Split neither break the loop nor get relaunched.
	/// </summary>
	IEnumerator DoShot (Vector3 dir)
	{

		NewPlayControl.HideGuideHand ();
		flashImage.gameObject.SetActive (false);
		// Resets any speed-up left by FlashSpeed from the previous volley.
		Time.timeScale = 1.0f;
		shotted = true;
		shotting = true;

		int ballShootCount = balls.Count;
		foreach (Ball2 ball in balls.ToArray()) {
			ball.hitWallCount = 0;
			ball.rb2D.velocity = dir;
			readyBalls.Remove (ball);
			ballNumText.text = "x" + (--ballShootCount);
			yield return new WaitForSeconds (0.1f);
		}

		ballNumText.gameObject.SetActive (false);
		flashImage.gameObject.SetActive (true);
	}

	public void FlashSpeed ()
	{
		Time.timeScale = 5;

	}

	/// <summary>
	/// Handles whatever ColliderMessage.TriggerCollision2D reports touching the bottom. A pop-up
	/// ball is reflected back up once and its flag is cleared. A fake ball from Split is removed
	/// from balls and faded out. The first real ball back sets shotPosition, and later ones slide
	/// to it over 0.3 s.
	/// </summary>
	public void OnBallBottomTrigger ()
	{

		//		普通球
		Ball2 b = ColliderMessage.TriggerCollision2D.gameObject.GetComponent<Ball2> ();
		// The Contains check keeps a ball already resting from being added twice.
		if (b != null && !readyBalls.Contains (b)) {
			if (b.popUp) {
				b.popUp = false;//回来后重置 开关模式
				b.ballImage.color = Color.white;//回来后重置 突起模式
				b.rb2D.velocity = Vector2.Reflect (b.lastVelocity, Vector2.up);
			} else {
				if (b.isFaker) {
					balls.Remove (b);
					b.FadeOut ();
				} else {
					if (shotted) {
						shotPosition = b.transform.localPosition;
						shotted = false;
					} else {
						b.transform.DOLocalMove (shotPosition, 0.3f);
					}
					b.rb2D.velocity = Vector2.zero;
					readyBalls.Add (b);
				}
				// Removing fakes also shrinks balls, so the turn can finish when the last split
				// ball lands.
				if (readyBalls.Count == balls.Count) {
					StartCoroutine (delayAddBall ());
					Time.timeScale = 1.0f;
				}
			}
		}

		//		add收集球
		TempBall tmpB = ColliderMessage.TriggerCollision2D.gameObject.GetComponent<TempBall> ();
		// Each TempBall is stopped and queued once.
		if (tmpB != null && !tempBallList.Contains (tmpB)) {
			tmpB.rb2D.velocity = Vector2.zero;
			tempBallList.Add (tmpB);
		}
	}

	public void OnPropTrigger (Prop.PropType pt, Vector3 pos)
	{
		switch (pt) {
		
		case Prop.PropType.Ball:
			// The pickup spawns a TempBall at the prop position offset by boxContent's position.
			delayAddCount++;
			AddTempBall (boxContent.localPosition + pos);
			break;
		case Prop.PropType.Coin:
			GameData.ChangeCoin (1);
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// Polls every frame until all pickup balls have landed (delayAddCount equals
	/// tempBallList.Count). It then slides them to shotPosition over 0.2 s, replaces each with a
	/// real ball and shows "+N". With no pickups the loop is skipped and the turn ends at once.
	/// </summary>
	IEnumerator delayAddBall ()
	{
		while (delayAddCount > 0) {
			yield return 1;
			if (delayAddCount == tempBallList.Count) {

				foreach (TempBall tmpB in tempBallList) {
					tmpB.transform.DOLocalMove (shotPosition, 0.2f);
				}

				yield return new WaitForSeconds (0.2f);

				foreach (TempBall tmpB in tempBallList) {
					AddBall (shotPosition);
					Destroy (tmpB.gameObject);

				}
				PrefabManager.New ("AddBallTag").GetComponent<AddBallTag> ().Set (transform, shotPosition + Vector2.up * 50, "+" + delayAddCount);
				tempBallList.Clear ();
				delayAddCount = 0;
			}
		}

		shotting = false;
		shotTime = 0;
		flashImage.color = Color.clear;
		flashImage.gameObject.SetActive (false);

		// The static Combo keeps the best turn of this game; the per-turn combo is reset.
		if (combo > Combo) {
			Combo = combo;
		}
		combo = 0;



		//一定要在这里跑代码
		if (GameControl2.Instance.BoxHeightDelta < 6) {
			if (NewPlayControl.NewPlayer) {
				NewPlayControl.OnGuideBallBottomTrigger ();
			} else {
				AddLineBox ();
			}
		} else {
			Debug.Log ("game over!");
			enabled = false;
			GameControl2.Score = score;
			if (revived) {
				DoOver ();
			} else {
				View<GameSettlementView2>.GetInstance ();
			}
		}
	}

	/// <summary>
	/// Marks the game as revived, drops boxContent 50 units, bombs every box with a sound, then
	/// opens the settlement view 0.5 s later.
	/// </summary>
	public void DoOver ()
	{
		Debug.Log ("DoOver");
		enabled = false;
		revived = true;
		hasSplitTool = false;

		boxContent.DOLocalMoveY (boxContent.localPosition.y - 50, 0.2f).OnComplete (() => {
			foreach (Box2 box in boxes) {
				box.Bomb ();
			}
			SoundManager.Play (SoundManager.SoundType.fall);
			Timer.DelayToDo (() => {
				View<GameSettlementView2>.GetInstance ();
			}, 0.5f);

		});

	}

	/// <summary>
	/// Turns input back on and sets revived, so the next game over goes straight to DoOver. It also
	/// counts the revive and saves one frame later.
	/// </summary>
	public void DoRevive ()
	{
		enabled = true;
		revived = true;
		hasSplitTool = false;
		GameData.ReviveCount++;

		StartCoroutine (delaySave ());
	}

	public void AddCombo ()
	{

		// The fever level is combo / balls.Count, and each praise fires once, when the level
		// crosses 4, 8, 12, 16 or 20. Example: with 10 balls, combo going from 39 to 40 moves the
		// level from 3 to 4 and shows GOOD. The combo tag appears from the second hit on.
		int lastFeverLevel = combo / balls.Count;
		combo++;
		int currFeverLevel = combo / balls.Count;

		if (lastFeverLevel < 4 && currFeverLevel >= 4) {
			SoundManager.Play (SoundManager.SoundType.good1);
			EvaluateTag.Create ("GOOD!");
		}
		if (lastFeverLevel < 8 && currFeverLevel >= 8) {
			SoundManager.Play (SoundManager.SoundType.good2);
			EvaluateTag.Create ("GREAT!");
		}
		if (lastFeverLevel < 12 && currFeverLevel >= 12) {
			SoundManager.Play (SoundManager.SoundType.good3);
			EvaluateTag.Create ("EXCELLENT!");
		}
		if (lastFeverLevel < 16 && currFeverLevel >= 16) {
			SoundManager.Play (SoundManager.SoundType.good4);
			EvaluateTag.Create ("AMAZING!");
		}
		if (lastFeverLevel < 20 && currFeverLevel >= 20) {
			SoundManager.Play (SoundManager.SoundType.good5);
			EvaluateTag.Create ("UNBELIEVABLE!");
		}

		if (combo > 1) {
			ComboTag.Create (combo);
		}

	}

	public void AddTempBall (Vector3 pos)
	{
		TempBall b = PrefabManager.New ("TempBall").GetComponent<TempBall> ();
		b.transform.SetParent (ballContent, false);
		b.transform.localPosition = pos;
	}

	public void AddBall (Vector3 pos)
	{
		// A new ball is ready at once, so it joins the next volley.
		Ball2 b = Ball2.Create ();
		balls.Add (b);
		readyBalls.Add (b);
		b.transform.SetParent (ballContent, false);
		b.transform.localPosition = pos;
	}

	/// <summary>
	/// Adds one row. It shuffles the seven columns with a swap per index, then takes columns from
	/// the front of the list so no two items share a column.
	/// </summary>
	public void AddLineBox ()
	{
		passRow++;
		Round = passRow;

		List<int> indexList = new List<int> (new int[] { 0, 1, 2, 3, 4, 5, 6 });

		for (int i = 0; i < indexList.Count; i++) {
			int index = UnityEngine.Random.Range (0, indexList.Count);
			int temp = indexList [i];
			indexList [i] = indexList [index];
			indexList [index] = temp;
		}
		/////			0 1 2 3 4 5 6     x轴方块
		///// Random 硬币1or0		and 		 			随机1or0道具
		int coinCount = UnityEngine.Random.Range (0, 3) > 0 ? 1 : 0;
		int propCount = UnityEngine.Random.Range (0, 3) > 0 ? 0 : 1;
		///// Random 1 - (5 - coinCount - propCount)方块
		int boxCount = UnityEngine.Random.Range (1, 5 - coinCount - propCount);
		int doubleBoxCount = 0;
		int tripleBoxCount = 0;
		for (int i = 0; i < boxCount; i++) {
			// Each box becomes a triple (passRow*3 HP) 10% of the time, a double (passRow*2 HP)
			// 30% of the time, or a plain box otherwise.
			int r = UnityEngine.Random.Range (0, 100);
			if (r < 30) {
				doubleBoxCount++;
			} else if (r < 40) {
				tripleBoxCount++;
			}
		}
		boxCount = boxCount - doubleBoxCount - tripleBoxCount;
		///// Random 双倍方块
		for (int i = 0; i < tripleBoxCount; i++) {
			AddBox (indexList [0], passRow * 3, true);
			indexList.RemoveAt (0);
		}
		for (int i = 0; i < doubleBoxCount; i++) {
			AddBox (indexList [0], passRow * 2, true);
			indexList.RemoveAt (0);
		}
		///// Random boxCount个方块
		for (int i = 0; i < boxCount; i++) {
			AddBox (indexList [0], passRow);
			indexList.RemoveAt (0);
		
		}
		///// Random coinCount个硬币
		for (int i = 0; i < coinCount; i++) {
			AddProp (indexList [0], Prop.PropType.Coin);
			indexList.RemoveAt (0);
		}
		///// for propCount个剩余道具
		for (int i = 0; i < propCount; i++) {
			// Prop types 3..7. Type 5 is placed only while hasSplitTool is false; otherwise this
			// row gets no extra prop.
			int laterType = UnityEngine.Random.Range (0, 5);
			if (3 + laterType == (int)Prop.PropType.Split) {			
				if (!hasSplitTool) {
					hasSplitTool = true;
					AddProp (indexList [0], (Prop.PropType)(3 + laterType));
					indexList.RemoveAt (0);
				}
			} else {
				AddProp (indexList [0], (Prop.PropType)(3 + laterType));
				indexList.RemoveAt (0);
			}
		}

		// The chance of an extra-ball pickup falls as the ready count grows: 80% up to 30 balls,
		// 50% up to 50, 30% up to 100, and none above that.
		if ((readyBalls.Count) <= 30) {
			if (UnityEngine.Random.Range (0, 10) < 8) {
				AddProp (indexList [0], Prop.PropType.Ball);
				indexList.RemoveAt (0);
			}	
		} else if (readyBalls.Count > 30 && readyBalls.Count <= 50) {
			if (UnityEngine.Random.Range (0, 10) < 5) {
				AddProp (indexList [0], Prop.PropType.Ball);
				indexList.RemoveAt (0);
			}
		} else if (readyBalls.Count > 50 && readyBalls.Count <= 100) {
			if (UnityEngine.Random.Range (0, 10) < 3) {
				AddProp (indexList [0], Prop.PropType.Ball);
				indexList.RemoveAt (0);
			}
		} 

		// Above 50 ready balls there is also a 10% chance of a ReduceBall prop, placed only if a
		// column is left.
		if (readyBalls.Count > 50) {
			if (indexList.Count > 0 && UnityEngine.Random.Range (0, 10) < 1) {
				AddProp (indexList [0], Prop.PropType.ReduceBall);
				indexList.RemoveAt (0);
			}
		}

		// Slides the grid down one row over 0.5 s, fades props more than 7 rows old or already
		// hit, and moves propContent to the last sibling so it draws above the boxes.
		boxContent.DOLocalMoveY (boxContent.localPosition.y - SpacingY, 0.5f);
		foreach (var box in boxes) {
			box.ColorDown ();
		}
		foreach (var prop in props) {
			if (passRow - prop.Y > 7 || prop.hitCount > 0) {
				prop.FadeOut ();
			}

		}
		propContent.transform.SetAsLastSibling ();
		StartCoroutine (delaySave ());
	}

	/// <summary>
	/// Tutorial rows with fixed content. Steps 1 and 2 set isShowFade, which makes Update ignore
	/// input until the fade callback clears it.
	/// </summary>
	public void AddGuideLine (int step)
	{
		passRow++;
		Round = passRow;
		if (step == 1) {
			NewPlayControl.isShowFade = true;
			//一行行
			Box2 box = AddBox (3, 1, false, null, true);	
			box.DOBoxFade (delegate {
				NewPlayControl.isShowFade = false;
			});
          
		} else if (step == 2) {
			NewPlayControl.isShowFade = true;
			AddBox (1, 2);
			Prop prop = AddProp (3, Prop.PropType.Ball, true);
			prop.DOBoxFade (delegate {						
				NewPlayControl.isShowFade = false;
			});
		} else {
			AddBox (1, 3);
			AddBox (4, 6);
		}

		boxContent.DOLocalMoveY (boxContent.localPosition.y - SpacingY, 0.5f);
		foreach (var box in boxes) {
			box.ColorDown ();
		}
		foreach (var item in props) {
			if (passRow - item.Y > 7 || item.hitCount > 0) {
				item.FadeOut ();
			}
		}
		propContent.transform.SetAsLastSibling ();
		StartCoroutine (delaySave ());
	}


	public Prop AddProp (int pos, Prop.PropType pt, bool guide = false)
	{
		Prop prop = Prop.Create (pt);
		prop.transform.SetParent (propContent, false);
		// Grid position: y = (4+passRow)*100 and x = (3-pos)*100, so column 0 sits at x=300 and
		// column 6 at x=-300.
		prop.transform.localPosition = (4 + passRow) * Vector3.up * SpacingY + (3 - pos) * Vector3.right * SpacingX;
		prop.X = pos;
		prop.Y = passRow;
		prop.isGuide = guide;
		return prop;
	}

	public Box2 AddBox (int pos, int hp, bool dou = false, string name = null, bool guide = false)
	{

		if (name == null) {		
			name = "Box2";//普通

			// 20% of boxes given no name use a random prefab from Box3-1 to Box3-4, since
			// Range(1,5) excludes 5.
			if (UnityEngine.Random.Range (0, 10) < 2) {//这里决定出难度增加
                       		name = "Box3-" + UnityEngine.Random.Range (1, 5);//测试随机方块


			}
		}
		Box2 box = PrefabManager.New (name).GetComponent<Box2> ();
		box.transform.SetParent (boxContent, false);
		box.transform.localPosition = (4 + passRow) * Vector3.up * SpacingY + (3 - pos) * Vector3.right * SpacingX;
		box.X = pos;
		box.Y = passRow;
		box.SetHP (hp,passRow);
		box.isGuide = guide;

		// Double and triple boxes get an override sprite chosen by prefab name.
		if (dou) {
			Image image = box.gameObject.GetComponent<Image> ();
			switch (name) {
			default:
				image.overrideSprite = SpriteManager.Load ("bbt/unit/BBT_Fangkuai2");
				break;
			case "Box3-1":
				image.overrideSprite = SpriteManager.Load ("bbt/unit/BBT_Sanjiao5");
				break;
			
			case "Box3-2":
				image.overrideSprite = SpriteManager.Load ("bbt/unit/BBT_Sanjiao6");
				break;
			
			case "Box3-3":
				image.overrideSprite = SpriteManager.Load ("bbt/unit/BBT_Sanjiao7");
				break;
			
			case "Box3-4":
				image.overrideSprite = SpriteManager.Load ("bbt/unit/BBT_Sanjiao8");
				break;
				
			}
		}


		return box;
	}

	IEnumerator delaySave ()
	{
		// The save is deferred by one frame.
		yield return 1;
		GameData.SaveGameProgress ();
	}

	/// <summary>
	/// Treats boxes[0] as the oldest, lowest row and measures its distance to passRow; 0 when there
	/// are no boxes.
	/// </summary>
	public int BoxHeightDelta {
		get {
			if (boxes.Count > 0)
				return passRow - boxes [0].Y;
			else
				return 0;
		}
	}

	/// <summary>
	/// Inverse of the AddBox placement, rounding half away from zero. Example: y=650 gives 6.5+0.5,
	/// so 7, minus 4 gives row 3.
	/// </summary>
	public static int Pos2Row (Vector2 pos)
	{
		return (int)(pos.y / SpacingY + (pos.y > 0 ? 0.5f : -0.5f)) - 4;
	}

	/// <summary>
	/// Example: x=-300 gives -3.5, truncated to -3, so column 3-(-3)=6.
	/// </summary>
	public static int Pos2Col (Vector2 pos)
	{
		return 3 - (int)(pos.x / SpacingX + (pos.x > 0 ? 0.5f : -0.5f));
	}

	/// <summary>
	/// Deals 1 damage to every box whose Y matches; ClearCol does the same by X.
	/// </summary>
	public void ClearRow (int y)
	{
		foreach (Box2 box in boxes) {
			if (box.Y == y) {
				box.DoDamage (1);
			}
		}
	}

	public void ClearCol (int x)
	{
		foreach (Box2 box in boxes) {
			if (box.X == x) {
				box.DoDamage (1);
			}
		}
	}

	public void Scatter (Ball2 ball)
	{
		// Keeps the speed but turns the ball to a random direction within ±30° of straight up.
		ball.rb2D.velocity = Quaternion.Euler (0, 0, (UnityEngine.Random.value - 0.5f) * 60f) * Vector2.up * ball.rb2D.velocity.magnitude;
	}

	public void PopUp (Ball2 ball)
	{
		// A green ball bounces once off the floor instead of returning (see OnBallBottomTrigger).
		ball.ballImage.color = Color.green;
		ball.popUp = true;
	}

	public void Split (Ball2 ball, Prop prop)
	{
		// A fake ball spawns at the prop and takes the original's velocity turned by an integer
		// 0..29° to a random side; it is removed on reaching the floor.
		Ball2 b = Ball2.Create ();
		balls.Add (b);
		b.isFaker = true;
		b.transform.SetParent (ballContent, false);
		b.transform.position = prop.transform.position;
		b.ballImage.color = Color.red;
		float angle = UnityEngine.Random.Range (0, 30) * (UnityEngine.Random.Range (0, 2) * 2 - 1);
		b.rb2D.velocity = Quaternion.Euler (0, 0, angle) * ball.rb2D.velocity;
	}

	public void CheckAddScatter (Ball2 ball)
	{
		// A nearly horizontal ball (|vy| < 0.6) gets a Scatter prop in the side column it is
		// heading toward (column 0 is on the right), at its current row. This is skipped below row
		// -8 or when a prop already occupies that cell.
		if (Mathf.Abs (ball.rb2D.velocity.y) < 0.6f) {
			int row = Pos2Row (ball.transform.localPosition);
			int y = passRow + row;
			int x = ball.rb2D.velocity.x > 0 ? 0 : 6;
			if (row > -8 && !props.Find (item => item.X == x && item.Y == y)) {
				Prop prop = Prop.Create (Prop.PropType.Scatter);
				prop.transform.SetParent (propContent, false);
				prop.transform.localPosition = (4 + y) * Vector3.up * SpacingY + (3 - x) * Vector3.right * SpacingX;
				prop.X = x;
				prop.Y = y;
			}
		}
	}

	public void RandomColorList ()
	{
		//随机练习颜色

		int[] indexV = new int[4];
		// Draws indices 0..3 by rejection until they form a permutation, then reorders the first
		// four Box2.GradeColorList entries by it.
		for (int i = 0; i < 4; i++) {
			int index = UnityEngine.Random.Range (0, 4);
			int cnt = 0;
			for (int j = 0; j < i; j++) {
				if (indexV [j] == index) {
					cnt++;	
				}
			}
			if (cnt == 0) {
				indexV [i] = index;
			} else {
				i--;	
			}

		}
		Color[][] gradeColorList = new Color[4][];
		for (int i = 0; i < 4; i++) {
			gradeColorList [i] = Box2.GradeColorList [indexV [i]];

		}
		Box2.GradeColorList = gradeColorList;


	}
}
