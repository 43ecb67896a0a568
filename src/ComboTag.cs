/*
 * Shows one shared combo counter under the game view, colouring it by the count, popping it on
 * each update and fading it out after about two seconds without updates. Create builds the tag on
 * first use and reuses it after that, so it reads Instance straight after PrefabManager.New and
 * relies on Awake having set it by then.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
public class ComboTag : MonoBehaviour
{
	private static ComboTag Instance = null;
	public CanvasGroup canvasGroup;
	public Text tagText;
	public Text textShadow;
	public Text tagShadow;
	private static Color startColor = new Color(0.42352942f, 0.85490197f, 1f, 1f);
	private static Color endColor = new Color(1f, 0.09803922f, 0.07450981f, 1f);
	public static Color CurrentColor = Color.white;
	private float duration;
	private Tween anim;
	private void Awake()
	{
		ComboTag.Instance = this;
	}
	private void Start()
	{
	}
	private void FixedUpdate()
	{
		// Set restarts duration at 2, so the tag stays fully opaque for one second, then alpha
		// follows the remaining time from 1 down to 0, and the object is destroyed at zero.
		this.duration -= Time.fixedDeltaTime;
		if (this.duration < 1f)
		{
			if (this.duration > 0f)
			{
				this.canvasGroup.alpha = this.duration;
			}
			else
			{
				UnityEngine.Object.Destroy(base.gameObject);
			}
		}
	}
	private void Set(string text, Color color)
	{
		this.duration = 2f;
		this.canvasGroup.alpha = 1f;
		this.tagText.text = text;
		this.textShadow.color = (this.tagShadow.color = color);
		// Stops an unfinished punch and resets the scale, so a fast combo always punches from
		// normal size.
		if (this.anim != null)
		{
			this.anim.Kill(false);
			base.transform.localScale = Vector3.one;
		}
		this.anim = base.transform.DOPunchScale(Vector3.one * 0.05f, 0.1f, 10, 1f);
	}
	public static void Create(int num)
	{
		if (ComboTag.Instance == null)
		{
			PrefabManager.New("ComboTag");
			ComboTag.Instance.transform.SetParent(View<GameView2>.Current.transform, false);
			ComboTag.Instance.transform.localPosition = Vector2.right * 230f + Vector2.up * 150f;
		}
		// num 0 gives 0.5, num 50 gives 0.25, and num 100 or more clamps to 0.
		ComboTag.CurrentColor = GameData.GradientColor(Mathf.Clamp((1f - num / 100f) * 0.5f, 0f, 0.5f), 0.3f, 1f);
		ComboTag.Instance.Set(string.Empty + num, ComboTag.CurrentColor);
	}
}
