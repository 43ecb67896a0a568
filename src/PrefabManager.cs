using UnityEngine;

/// <summary>
/// Makes scene objects from the prefabs under Resources/Prefabs.
/// </summary>
public class PrefabManager
{
	public	static	GameObject	New(string path)
	{
		return Object.Instantiate (Resources.Load<GameObject> ("Prefabs/" + path));
	}
}
