using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// One ball of the volley. It wears the skin chosen in the shop, keeps its velocity from before
/// each physics step for the floor to reflect, and counts its wall hits since the shot.
/// </summary>
public class Ball2 : MonoBehaviour
{
	/// <summary>
	/// From this many wall hits in one shot on, each wall hit asks for a scatter prop.
	/// </summary>
	const int ScatterWallHits = 3;

	public Rigidbody2D rb2D;
	public Image ballImage;
	public int hitWallCount = 0;
	public bool popUp = false;
	public bool isFaker = false;
	public Vector2 lastVelocity;

	public static Ball2 Create ()
	{
		Ball2 ball = PrefabManager.New ("Ball2").GetComponent<Ball2> ();
		ball.ballImage.sprite = SpriteManager.Load ("bbt/ball/" + (ShopThemeItem.ShopThemeType)GameControl2.Instance.ballThemeIndex);
		return ball;
	}

	void FixedUpdate ()
	{
		lastVelocity = rb2D.velocity;
	}

	void OnCollisionEnter2D (Collision2D collision)
	{
		// Bricks count their own hits; anything else solid is a wall.
		if (collision.gameObject.GetComponent<Box2> () == null) {
			hitWallCount++;
			if (hitWallCount >= ScatterWallHits) {
				GameControl2.Instance.CheckAddScatter (this);
			}
		}
	}

	public void FadeOut ()
	{
		if (!enabled) {
			return;
		}
		enabled = false;
		GetComponent<CircleCollider2D> ().enabled = false;
		CanvasGroup cg = gameObject.AddComponent<CanvasGroup> ();
		cg.DOFade (0, 1.2f).OnComplete (delegate {
			Destroy (gameObject);
		});
	}
}
