/*
 * Ranking screen whose back action fades straight to the root view instead of the previous view.
 */
using static CallBackManager;
using UnityEngine;
using DG.Tweening ;

public class RankView : View<RankView>
{

	void OnDestroy ()
	{

		base.OnDestroy ();
	}
	protected	void	Start ()
	{
		base.Start ();
	}

    public override void ReturnLastView()
    {
		ViewTransition.Fade(() =>
			{
                MyCanvas.Main.ReturnRoot();
            });
    }
}
