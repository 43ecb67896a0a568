/*
 * Base for every screen: Awake adds a CanvasGroup so Show and Hide can toggle visibility and input
 * together through alpha and raycast blocking, while back and remove requests go to MyCanvas.Main.
 */
using DG.Tweening;
using UnityEngine.UI;

public class BaseView : UnityEngine.MonoBehaviour{
	private UnityEngine.CanvasGroup CG;
	protected void	Awake(){
		CG=gameObject.AddComponent<UnityEngine.CanvasGroup>();
	}
	public	virtual void ReturnLastView(){
		ViewTransition.Fade (() => {
			MyCanvas.Main.ReturnLastView(1);
		});
	}
	public	virtual void Remove()
	{
		MyCanvas.Main.RemoveCurrentView();
	}
	public	virtual	void Show()
	{
		CG.alpha=1;
		CG.blocksRaycasts = true;
	}
	public virtual	void Hide()
	{
		CG.alpha=0;
		CG.blocksRaycasts=false;
	}
    public virtual void Refresh()
    {

    }
    protected void OnApplicationPause(bool pause)
    {
        IronSource.Agent.onApplicationPause(pause);
    }
}
