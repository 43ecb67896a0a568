// 新手引导功能类
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// Runs a three-step first-play guide through static methods acting on one scene Instance; when the
/// guide is not needed Instance is null, and ShowTips and HideGuideHand then do nothing.
/// </summary>
public class NewPlayControl : MonoBehaviour
{
    public static NewPlayControl Instance;
    public Transform hand;
    public Text tipsText;

    //新手进度 1,2,3
    public static int step = 1;

    /// <summary>
    /// Only reset here; OnGuideBallBottomTrigger reads them to decide whether to advance.
    /// </summary>
    public static bool isFinishStep1, isFinishStep2, isFinishStep3;
    public static bool isShowFade;

    private Sequence flashSequence;
    private Sequence mySequence;
    private Tweener myTweener;

    void Awake()
    {
        // Only a player who has not finished the guide keeps this object; for anyone else it is
        // destroyed at once.
        if (NewPlayer)
        {
            Instance = this;
        }
        else
        {
            Destroy(gameObject);
        }
    }

    // 游戏开始
    public static void OnGuideStart()
    {
        // Resets all progress so the guide always restarts at step 1, then spawns the single guide
        // ball at the shot position.
        step = 1;
        isFinishStep1 = false;
        isFinishStep2 = false;
        isFinishStep3 = false;
        isShowFade = false;
        GameControl2.Instance.AddBall(GameControl2.Instance.shotPosition);
        // 球来自何处
        GameControl2.Instance.AddGuideLine(step);
        if (Instance != null)
        {
            ShowTips("Slide down to shoot");
            Instance.hand.gameObject.SetActive(true);
            Instance.tipsText.gameObject.SetActive(true);
            // Moves the hand 150 units down over 1.5 s, restarting each loop, and keeps the tween
            // so HideGuideHand can kill it.
            Instance.myTweener = Instance.hand.DOLocalMoveY(Instance.hand.transform.localPosition.y - 150, 1.5f).SetLoops(-1);
        }
    }

    // 球底部触发
    public static void OnGuideBallBottomTrigger()
    {
        // Runs when a ball reaches the bottom: an unfinished step repeats with a fading hint, a
        // finished one advances and shows the hand again, and step 3 ends the guide.
        switch (step)
        {
            // A
            case 1:
                if (!isFinishStep1)
                    ShowTips("You missed it. Try hit the brick.", true);
                else
                {
                    step = 2;
                    ShowTips("Try to shoot the combo tool");
                    Instance.hand.gameObject.SetActive(true);
                    // 球来自何处
                    GameControl2.Instance.AddGuideLine(step);
                }
                break;
            // B
            case 2:
                if (!isFinishStep2)
                    ShowTips("You missed it. Try hit the green ball.", true);
                else
                {
                    step = 3;
                    ShowTips("Well done. \nNow start your journey with trials.");
                    Instance.hand.gameObject.SetActive(true);
                    // 球来自何处
                    GameControl2.Instance.AddGuideLine(step);
                }
                break;
            // C
            case 3:
                // Marks the guide done for good; step -1 matches no case on later calls.
                NewPlayer = false;
				Destroy(Instance.gameObject);
                Instance = null;
                step = -1;
                GameControl2.Instance.AddLineBox();
                break;
        }
    }

    public static void ShowTips(string tips, bool showFade = false)
    {
        if (Instance != null)
        {
            Instance.tipsText.gameObject.SetActive(true);
            Instance.tipsText.text = tips;
            // Stops any running fade so only one loop drives the text alpha.
            if (Instance.mySequence != null && Instance.mySequence.IsPlaying())
            {
                Instance.mySequence.Kill(false);
            }
            if (showFade)
            {
                // Fades alpha to 0.3 and back to 1, 1.8 s per cycle, until the next ShowTips kills
                // it.
                Instance.mySequence = DOTween.Sequence().Append(Instance.tipsText.DOFade(0.3f, 0.9f))
                    .Append(Instance.tipsText.DOFade(1f, 0.9f))
                    .SetLoops(-1);
            }
            else
            {
                Instance.tipsText.color = new Color(255, 255, 255);
            }
        }
    }

    public static void HideGuideHand()
    {
        if (Instance != null)
        {
            Instance.hand.gameObject.SetActive(false);
            Instance.tipsText.gameObject.SetActive(false);
            // In step 3, waits 0.5 s, then pauses the game with timeScale 0 and shows the flash
            // hint.
            if (NewPlayer && step == 3)
            {
                DOTween.Sequence().AppendInterval(0.5f).OnComplete(() =>
                {
                    Time.timeScale = 0;
                    GameControl2.Instance.flashImage.gameObject.SetActive(true);
                    GameControl2.Instance.flashImage.color = Color.white;
                    //计算机闪烁提示
                    Instance.flashSequence = DOTween.Sequence().Append(GameControl2.Instance.flashImage.DOFade(0.3f, 0.5f))
                        .Append(GameControl2.Instance.flashImage.DOFade(1f, 0.5f))
                        .Append(GameControl2.Instance.flashImage.DOFade(0.3f, 0.5f))
                        .Append(GameControl2.Instance.flashImage.DOFade(1f, 0.5f))
                        .SetAutoKill()
                        .SetUpdate(true);

                    Instance.tipsText.gameObject.transform.localPosition = new Vector3(55, 480, 0);
                    ShowTips("Try the Flash mark \nto accelerate the balls.");

                    if (Instance.myTweener != null)
                    {
                        Instance.myTweener.Kill(false);
                    }
                    Instance.hand.gameObject.transform.localPosition = new Vector3(310, 350, 0);
                    Instance.hand.gameObject.SetActive(true);
                    Instance.myTweener = Instance.hand.DOLocalMoveY(Instance.hand.transform.localPosition.y + 100, 1.5f).SetLoops(-1)
                        .SetUpdate(true);
                }).Play();
            }
        }
    }

    //是否显示新手引导  0没显示过  1显示过
    public static bool NewPlayer
    {
        get
        {
            if (PlayerPrefs.GetInt("NewPlayer") < 1) return true;
            else return false;
        }
        set
        {
            if (value) PlayerPrefs.SetInt("NewPlayer", 0);
            else PlayerPrefs.SetInt("NewPlayer", 1);
        }
    }
}
