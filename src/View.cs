/*
 * Generic base that gives each screen type a static Current instance, a prefab path of View/ plus
 * the type name, and a ViewInfo used for navigation. Awake parents the view under the main canvas,
 * and Start pushes it onto the canvas history and view stacks.
 */
using static CallBackManager;

public class View<T>:BaseView where T : class {
	public static T Current= null;
	protected static string Path = "View/" + typeof(T).Name;
	public static ViewInfo Info=new ViewInfo(Path, Create);
	protected void OnDestroy(){Current = null;}
	protected void Awake(){
		base.Awake ();
		Current = GetComponent<T> ();
		transform.SetParent (MyCanvas.Main.transform , false);
	}

    protected void OnApplicationPause(bool pause)
    {
		base.OnApplicationPause (pause);
		if (pause)
			AppUtils.Instance.UploadStatistic ("切出游戏",AppUtils.OperateType.CLICK);

    }
	protected	void	Start()
	{
		MyCanvas.Main.Histroy.Push(Info);
		MyCanvas.Main.Views.Push(this);
	}
	public	static	T GetInstance(){
		Create ();
		return Current;
	}
	protected	static	void	Create()
	{
		PrefabManager.New(Path);
	}
}
