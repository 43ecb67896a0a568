/*
 * Runs an action after a delay on a Timer object created when first needed; a delay of zero or
 * less runs the action right away inside DelayToDo.
 */
using UnityEngine;
using System.Collections;
using System;

public class Timer : MonoBehaviour {
	static Timer Instance=null;
	static IEnumerator	delayToDo(Action todo,float t)
	{
		if (t > 0)
			yield return new WaitForSeconds (t);
		if(todo != null) todo();
	}
	public	static	void 	DelayToDo(Action todo,float t=0)
	{
		if (Instance == null)
			Instance = new GameObject ("Timer").AddComponent<Timer> ();
        Instance.StartCoroutine(delayToDo(todo,t));
	}
}
