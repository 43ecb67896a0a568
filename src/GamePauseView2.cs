/*
 * Pause screen that freezes game time while it exists: Start logs a statistic and sets
 * Time.timeScale to 0, and OnDestroy puts it back to 1 whether the player resumes or leaves for
 * the title.
 */
using static CallBackManager;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class GamePauseView2 : View<GamePauseView2>
{
    private void OnDestroy()
    {

        base.OnDestroy();
        Time.timeScale = 1;
    }
    private void Start()
    {
        base.Start();


		AppUtils.Instance.UploadStatistic ("游戏暂停",AppUtils.OperateType.CLICK);

        Time.timeScale = 0;
    }

    void Update()
    {

    }

    public void BackToTitle()
    {
        ViewTransition.Fade(() =>
        {
            MyCanvas.Main.ReturnRoot();
  
        });
    }

    public void Resume()
    {
        MyCanvas.Main.RemoveCurrentView();
    }

}
