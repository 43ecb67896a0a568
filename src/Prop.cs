/*
 * Board item that reacts when a Ball2 enters its trigger, choosing its effect by propType. Ball
 * and Coin report to GameControl2 and vanish with a particle burst. ClearRow and ClearColumn clear
 * the stored Y or X and play a stretching flash. Split, PopUp and Scatter act on each passing ball
 * and count hits. ReduceBall removes one ball. Each prop registers in GameControl2.Instance.props
 * on Awake and unregisters on destroy, so GameControl2 must exist first.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
public class Prop : MonoBehaviour {
    /// <summary>
    /// Holds the prop that woke most recently; Create returns it.
    /// </summary>
    static public Prop Instance = null;
    public enum PropType
    {
        None,
        Ball,
        Coin,
        ClearRow,
        ClearColumn,
        Split,
        PopUp,
        Scatter,
		ReduceBall
    }
    public PropType propType;

	public RectTransform twitchGO;
	public UnityEngine.UI.Image effectImage;
    /// <summary>
    /// When set, picking up a Ball prop marks the tutorial step NewPlayControl.isFinishStep2 as
    /// done.
    /// </summary>
    public bool isGuide;

    /// <summary>
    /// X is the grid column passed to ClearCol, and Y is the row passed to ClearRow.
    /// </summary>
    public int X;
    public int Y;
    /// <summary>
    /// Split and PopUp compare this against their limits, counting only real (non-faker) balls.
    /// </summary>
    public int hitCount = 0;

    private Tween scaleTween;

    /// <summary>
    /// Flash thickness along the cleared axis: it grows from 0.1 to 0.6 of its size in 0.15 s.
    /// </summary>
    float startScale = 0.1f;
    float endScale = 0.6f;

    void OnDestroy () {
        GameControl2.Instance.props.Remove(this);
	}
    void Awake()
    {
        Instance = this;
        GameControl2.Instance.props.Add(this);
    }
    void Start () {
	}
	
    void OnTriggerEnter2D(Collider2D collider) {
        Ball2 ball = collider.gameObject.GetComponent<Ball2>();
        if (ball != null)
        {
            switch (propType)
            {
                case PropType.Ball:
                    GameControl2.Instance.OnPropTrigger(propType, transform.localPosition);
                    // Destroy takes effect at the end of the frame, so transform.localPosition is
                    // still valid for placing the burst below.
                    Destroy(gameObject);
                    GameObject boom = PrefabManager.New("PropBallBoom");
                    boom.transform.SetParent(GameControl2.Instance.boxContent, false);
                    boom.transform.localPosition = transform.localPosition + Vector3.back;
                    Destroy(boom, 1);
                    SoundManager.Play(SoundManager.SoundType.color_colorchange);
                    if (isGuide)
                    {
                        NewPlayControl.isFinishStep2 = true;
                    }
                    break;
                case PropType.Coin:
                    GameControl2.Instance.OnPropTrigger(propType, transform.localPosition);
                    Destroy(gameObject);
                    GameObject boom2 = PrefabManager.New("PropBallBoom");
                    boom2.transform.SetParent(GameControl2.Instance.boxContent, false);
                    boom2.transform.localPosition = transform.localPosition + Vector3.back;
                    Destroy(boom2, 1);
                    // Tints the shared burst prefab yellow to tell a coin apart from a ball
                    // pickup.
                    boom2.GetComponent<ParticleSystem>().startColor = new Color32(255, 226, 0, 255);
                    SoundManager.Play(SoundManager.SoundType.color_coins);
                    break;
                case PropType.ClearRow:
                    hitCount++;
                    GameControl2.Instance.ClearRow(Y);
                    SoundManager.Play(SoundManager.SoundType.clear);
                    
                    // Killing any running tweens lets a rapid second hit restart the flash from
                    // full alpha instead of fighting the previous fade.
                    effectImage.DOKill();
                    effectImage.color = new Color(effectImage.color.r, effectImage.color.g, effectImage.color.b, 1);
                    effectImage.DOColor(new Color(effectImage.color.r, effectImage.color.g, effectImage.color.b, 0), 0.6f);
                    effectImage.transform.localScale = new Vector3(1, startScale, 1);
                    effectImage.transform.DOScale(new Vector3(1, endScale, 1), 0.15f);

                    DoScale();
                    break;
                case PropType.ClearColumn:
                    hitCount++;
                    GameControl2.Instance.ClearCol(X);
                    SoundManager.Play(SoundManager.SoundType.clear);
                    
                    effectImage.DOKill();
                    effectImage.color = new Color(effectImage.color.r, effectImage.color.g, effectImage.color.b, 1);
                    effectImage.DOColor(new Color(effectImage.color.r, effectImage.color.g, effectImage.color.b, 0), 0.6f);
                    effectImage.transform.localScale = new Vector3(startScale, 1, 1);
                    effectImage.transform.DOScale(new Vector3(endScale, 1, 1), 0.15f);

                    DoScale();
                    break;
                case PropType.Split:
                    SoundManager.Play(SoundManager.SoundType.split);
                    // Faker balls only play the sound; they neither split nor count toward the
                    // limit.
                    if (!ball.isFaker)
                    {
                        GameControl2.Instance.hasSplitTool = false;
                        hitCount++;
                        // The splitter stops splitting after 100 real hits; the 101st hit destroys
                        // it.
                        if (hitCount > 100)
                        {
                            Destroy(gameObject);
                        }
                        else
                        {
                            GameControl2.Instance.Split(ball, this);
                            DoScale();
                        }
                    }
                    break;
                case PropType.PopUp:
                    SoundManager.Play(SoundManager.SoundType.popup);
                    if (!ball.isFaker)
                    {
                        hitCount++;
                        GameControl2.Instance.PopUp(ball);
                        DoScale();
                        // The limit scales with balls in play. For example, 5 balls with 2 still
                        // ready gives (5-2)*4 = 12, so the 13th real hit starts the fade.
                        if (hitCount > (GameControl2.Instance.balls.Count - GameControl2.Instance.readyBalls.Count)*4)
                        {
                            FadeOut();
                        }
                    }
                    break;
                case PropType.Scatter:
                    SoundManager.Play(SoundManager.SoundType.scatter);
                    hitCount++;
                    GameControl2.Instance.Scatter(ball);
                    DoScale();
                    break;
                case PropType.ReduceBall:
                    // FadeOut disables the collider, so the prop takes no further contacts while
                    // it fades.
                    FadeOut();
                    // With a single ball left, the prop is still used up but the ball is kept.
                    if (GameControl2.Instance.balls.Count > 1)
                    {
                        GameControl2.Instance.balls.Remove(ball);
                        GameControl2.Instance.readyBalls.Remove(ball);
                        ball.FadeOut();
                    }
                    SoundManager.Play(SoundManager.SoundType.clear);
                    break;
            }
        }
    }
	/// <summary>
	/// Kills the previous punch and resets to unit scale before punching again, so overlapping hits
	/// cannot leave the twitch object permanently enlarged.
	/// </summary>
	void DoScale(){
		Vector3 normalScale = Vector3.one;
		if (this.scaleTween != null) {
			this.scaleTween.Kill ();
		}
		this.twitchGO.localScale = normalScale;
		this.scaleTween = this.twitchGO.DOPunchScale (normalScale*0.2f, 0.15f).OnComplete(()=>{
			this.twitchGO.localScale=normalScale;
		});
	}
    /// <summary>
    /// Builds the prefab name from the enum, for example "PropClearRow". It returns Instance, which
    /// is set in Awake.
    /// </summary>
    static public Prop Create(PropType pt)
    {
        PrefabManager.New("Prop" + pt);
        return Instance;
    }
    public void FadeOut()
    {
        // The enabled flag makes repeated calls harmless: only the first call starts the fade.
        if (!enabled)
        {
            return;
        }
        enabled = false;
        GetComponent<CircleCollider2D>().enabled = false;
        CanvasGroup cg = gameObject.AddComponent<CanvasGroup>();
        cg.DOFade(0, 1.2f).OnComplete(delegate {
            Destroy(gameObject);
        });
    }
    /// <summary>
    /// Blinks the alpha 1→0.3→1 twice over 2 s and then calls the callback; unlike FadeOut, it does
    /// not destroy the prop.
    /// </summary>
    public void DOBoxFade(TweenCallback callback)
    {
        CanvasGroup cg = gameObject.AddComponent<CanvasGroup>();
        DOTween.Sequence().Append(cg.DOFade(0.3f, 0.5f)).Append(cg.DOFade(1, 0.5f)).Append(cg.DOFade(0.3f, 0.5f)).Append(cg.DOFade(1, 0.5f)).OnComplete(callback);
    }
}
