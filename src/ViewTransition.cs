using System.Collections;
using static CallBackManager;
using DG.Tweening;
using UnityEngine;
using System;

public class ViewTransition : MonoBehaviour
{
    public  CanvasGroup canvasGroup;
    public  Action toDo;
    public  Action endToDo;
    public  static ViewTransition Instance = null;
    private float delay;
    private const float FadeTime = 0.25f;
    Tween fadeTween;
    void Awake()
    {
        Instance = this;
    }
    IEnumerator Start()
    {

        canvasGroup.alpha = 0;
        if (delay > 0)
            yield return new WaitForSeconds(delay);
        fadeTween=canvasGroup.DOFade(1, FadeTime).SetUpdate(true).OnComplete(()=>
        {
            CompleteToDo();
			
            });
    }
    void Update()
    {
        // Kept last every frame so views opened during the fade stay underneath.
        transform.SetAsLastSibling();
    }
    void    CompleteToDo()
    {
        if (toDo != null)
        {
            toDo();
        }
        transform.SetAsLastSibling();
        fadeTween=canvasGroup.DOFade(0, FadeTime).SetUpdate(true).OnComplete(() =>
        {
            DestroyImmediate(gameObject);
            if (endToDo != null)
                endToDo();
        });
    }
    void OnDestroy()
    {
        Instance = null;
    }
    public static  ViewTransition  Fade(Action todo)
    {
        return Fade(todo, 0);
    }
    public static  ViewTransition  Fade(Action todo, float t)
    {
        if (Instance != null)
        {
            if (Instance.fadeTween != null)
            {
                Instance.fadeTween.Kill();
            }
            Instance.toDo = todo;
            Instance.fadeTween = Instance.canvasGroup.DOFade(1, (1 - Instance.canvasGroup.alpha) * FadeTime).SetUpdate(true).OnComplete(() =>
            {
                Instance.CompleteToDo();
            });
        }
        else
        {
            Instance = PrefabManager.New("ViewTransition").GetComponent<ViewTransition>();
            Instance.transform.SetParent(MyCanvas.Main.transform, false);
            Instance.toDo = todo;
            // Start waits this long before fading in.
            Instance.delay = t;
        }
        return Instance;
    }
    public void OnEnd(Action todo)
    {

        endToDo = todo;
    }
}
