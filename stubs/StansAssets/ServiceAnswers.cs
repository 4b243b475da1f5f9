// Stand-in helper for the outside service plug-ins (store, sign-in, ads, cloud): services answer on a later frame, after the call returns,
// because the game subscribes to several answers only after making the call. A hidden object runs the answers, one frame later.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

internal class ServiceAnswers : MonoBehaviour
{
	static ServiceAnswers runner;

	readonly List<Action> due = new List<Action>();

	public static void Later(Action answer)
	{
		if (runner == null)
			runner = new GameObject("ServiceAnswers").AddComponent<ServiceAnswers>();
		runner.due.Add(answer);
		runner.StartCoroutine(runner.Answer(answer));
	}

	IEnumerator Answer(Action answer)
	{
		yield return null;
		due.Remove(answer);
		answer();
	}

	// A scene load destroys this object; the answers still due go to a new one, as the plug-ins' own objects outlive scene loads.
	// Engine.Reset drops them.
	void OnDestroy()
	{
		runner = null;
		foreach (Action answer in due)
			Later(answer);
	}
}
