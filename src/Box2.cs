using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// A brick; it registers itself in GameControl2.Instance.boxes while alive, loses 1 hp to each
/// ball that hits it and bursts at 0. Its colour is its grade in the game's palette.
/// </summary>
public class Box2 : MonoBehaviour
{
	/// <summary>
	/// Palettes of three grades each, for a plain, a double and a triple brick. GameControl2
	/// shuffles the first four in Awake, and GetDefaultGradeColor takes the first for the game.
	/// </summary>
	public static Color[][] GradeColorList = new Color[][] {
		new Color[] { GameData.H2C ("#F5C02E"), GameData.H2C ("#F08A2A"), GameData.H2C ("#E0483A") },
		new Color[] { GameData.H2C ("#6CD9FF"), GameData.H2C ("#4A8CF0"), GameData.H2C ("#7A4AE0") },
		new Color[] { GameData.H2C ("#9BE36A"), GameData.H2C ("#3CBF7A"), GameData.H2C ("#1F8A8A") },
		new Color[] { GameData.H2C ("#FF9ACB"), GameData.H2C ("#F0508A"), GameData.H2C ("#B02A6A") },
	};
	static Color[] gradeColor = GradeColorList [0];

	public Image image;
	public Text hpText;

	public int X;
	public int Y;
	public int hp;
	public int maxHP;
	public bool isGuide;

	int grade;

	void Awake ()
	{
		GameControl2.Instance.boxes.Add (this);
	}

	void OnDestroy ()
	{
		GameControl2.Instance.boxes.Remove (this);
	}

	public static void GetDefaultGradeColor ()
	{
		gradeColor = GradeColorList [0];
	}

	/// <summary>
	/// The grade is maxHP against the row's plain hp, passRow: up to once is 0, up to twice 1, more 2.
	/// </summary>
	int Grade (int passRow)
	{
		return Mathf.Clamp ((maxHP - 1) / Mathf.Max (passRow, 1), 0, 2);
	}

	public void SetHP (int hp, int passRow)
	{
		maxHP = hp;
		this.hp = hp;
		grade = Grade (passRow);
		RefreshUI ();
	}

	public void RefreshUI ()
	{
		hpText.text = hp.ToString ();
		image.color = gradeColor [grade];
	}

	/// <summary>
	/// As rows come down the plain hp grows, so the brick's grade, and its colour, fall.
	/// </summary>
	public void ColorDown ()
	{
		grade = Grade (GameControl2.Instance.passRow);
		RefreshUI ();
	}

	void OnCollisionEnter2D (Collision2D collision)
	{
		if (collision.gameObject.GetComponent<Ball2> () != null) {
			SoundManager.Play (SoundManager.SoundType.ball);
			DoDamage (1);
		}
	}

	/// <summary>
	/// Each point of damage scores one and counts in the combo; at 0 hp the brick bursts, counting
	/// a triangle (Box3-n) in KillTriangles and finishing the guide's first step for the guide brick.
	/// </summary>
	public void DoDamage (int n)
	{
		// A burst brick stays until the end of the frame; later hits in that frame do nothing.
		if (hp <= 0) {
			return;
		}
		hp -= n;
		GameControl2.Instance.score += n;
		GameControl2.Instance.AddCombo ();
		if (hp > 0) {
			RefreshUI ();
			return;
		}
		if (name.StartsWith ("Box3")) {
			GameData.KillTriangles++;
		}
		if (isGuide) {
			NewPlayControl.isFinishStep1 = true;
		}
		Bomb ();
	}

	public void Bomb ()
	{
		GameObject boom = PrefabManager.New ("Box2Boom");
		boom.transform.SetParent (GameControl2.Instance.boxContent, false);
		boom.transform.localPosition = transform.localPosition + Vector3.back;
		boom.GetComponent<ParticleSystem> ().startColor = image.color;
		Destroy (boom, 1);
		SoundManager.Play (SoundManager.SoundType.bomb);
		Destroy (gameObject);
	}

	public void DOBoxFade (TweenCallback callback)
	{
		CanvasGroup cg = gameObject.AddComponent<CanvasGroup> ();
		// Blinks twice between 0.3 and full alpha, two seconds in total, then calls back.
		DOTween.Sequence ().Append (cg.DOFade (0.3f, 0.5f)).Append (cg.DOFade (1, 0.5f)).Append (cg.DOFade (0.3f, 0.5f)).Append (cg.DOFade (1, 0.5f)).OnComplete (callback);
	}
}
