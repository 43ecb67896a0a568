/*
 * Pairs a view's prefab path with the action that creates it, which GetInstance runs.
 */
using System;

public	class ViewInfo{
	public	string Path;
	private	Action	createMethod;
	public	ViewInfo(string path,Action create)
	{
		Path = path;
		createMethod = create;
	}
	public	void GetInstance()
	{
		if (createMethod != null)
			createMethod ();
	}
}
