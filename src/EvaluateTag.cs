/*
 * Shows a rating text in the last combo colour with a punch-scale pop. After one second it spreads
 * particle bursts in that colour across the text and removes itself. Create replaces any tag that
 * already exists, so only one shows at a time.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
public class EvaluateTag : MonoBehaviour
{
	private static EvaluateTag Instance = null;
	public CanvasGroup canvasGroup;
	public Text tagText;
	private float duration = 2f;
	private void Awake()
	{
		EvaluateTag.Instance = this;
	}
	private void Start()
	{
            base.transform.DOPunchScale(Vector3.one * 0.15f, 0.5f, 10, 1f);
	}
	private void FixedUpdate()
	{
		// Keeps the value from before this tick, so the bursts fire on the tick where duration
		// drops below 1.
		float lastDuration = this.duration;
		this.duration -= Time.fixedDeltaTime;
		if (this.duration < 1f)
		{
			if (lastDuration >= 1f)
			{
				// Five characters give 5/2+1 = 3 bursts.
				int boomCount = this.tagText.text.Length / 2 + 1;
				for (int i = 0; i < boomCount; i++)
				{
					GameObject boom = PrefabManager.New("Box2Boom");
					boom.transform.SetParent(GameControl2.Instance.transform, false);
					// With 3 bursts the offsets are 75 left, 0 and 75 right, so they sit centred
					// and 75 apart, 60 up and one unit toward the camera.
					boom.transform.localPosition = Instance.transform.position + Vector3.back + Vector3.up * 60f + Vector3.left * ((boomCount - 1) / 2f - i) * 75f;
					boom.GetComponent<ParticleSystem>().startColor = this.tagText.color;
					// Each burst removes itself after one second, even though the tag is already
					// gone.
					UnityEngine.Object.Destroy(boom, 1f);
				}
			}
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}
	private void Set(string text, Color color)
	{
		this.tagText.text = text;
		this.tagText.color = color;
	}
	public static void Create(string str)
	{
		if (EvaluateTag.Instance != null)
		{
			UnityEngine.Object.Destroy(EvaluateTag.Instance.gameObject);
		}
		PrefabManager.New("EvaluateTag");
		EvaluateTag.Instance.transform.SetParent(View<GameView2>.Current.transform, false);
		EvaluateTag.Instance.transform.localPosition = Vector2.up * 60f;
		EvaluateTag.Instance.Set(str, ComboTag.CurrentColor);
	}
}
