// Stand-in for the AppLovin ad plug-in, an outside ad service: initialising only logs.
using UnityEngine;

public static class AppLovin
{
	public static void InitializeSdk()
	{
		Debug.Log("[ad] AppLovin initialised");
	}
}
