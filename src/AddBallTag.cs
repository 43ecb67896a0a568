using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// Shows "+N" where new balls join, rising and fading, then removes itself.
/// </summary>
public class AddBallTag : MonoBehaviour
{
	public CanvasGroup canvasGroup;
	public Text tagText;

	public void Set (Transform parent, Vector2 localPosition, string text)
	{
		transform.SetParent (parent, false);
		transform.localPosition = localPosition;
		tagText.text = text;
		transform.DOLocalMoveY (localPosition.y + 50f, 0.8f);
		canvasGroup.DOFade (0, 0.8f).OnComplete (delegate {
			Destroy (gameObject);
		});
	}
}
