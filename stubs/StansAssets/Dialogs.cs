// Stand-in for Stan's Assets' device dialogs and messages (AndroidDialog, IOSDialog, AndroidMessage), an outside service:
// they print their text; a dialog stays open until the host answers it with Dialogs.Answer(yes).
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Dialogs
{
	static readonly List<KeyValuePair<string, Action<bool>>> open = new List<KeyValuePair<string, Action<bool>>>();

	// Host side: the text of the topmost open dialog, or null.
	public static string Open
	{
		get { return open.Count == 0 ? null : open[open.Count - 1].Key; }
	}

	// Host side: answers the topmost open dialog; false when none is open.
	public static bool Answer(bool yes)
	{
		if (open.Count == 0)
			return false;
		var dialog = open[open.Count - 1];
		open.RemoveAt(open.Count - 1);
		Debug.Log("[dialog] answered " + (yes ? "yes" : "no"));
		dialog.Value(yes);
		return true;
	}

	internal static void Show(string title, string message, string yes, string no, Action<bool> answer)
	{
		string text = title + ": " + message + " [" + yes + " / " + no + "]";
		Debug.Log("[dialog] " + text);
		open.Add(new KeyValuePair<string, Action<bool>>(text, answer));
	}
}

public enum AndroidDialogResult
{
	YES,
	NO
}

public class AndroidDialog
{
	public event Action<AndroidDialogResult> ActionComplete;

	public static AndroidDialog Create(string title, string message, string yes, string no)
	{
		var dialog = new AndroidDialog();
		Dialogs.Show(title, message, yes, no, answer =>
		{
			if (dialog.ActionComplete != null)
				dialog.ActionComplete(answer ? AndroidDialogResult.YES : AndroidDialogResult.NO);
		});
		return dialog;
	}
}

public enum IOSDialogResult
{
	YES,
	NO
}

public class IOSDialog
{
	public event Action<IOSDialogResult> OnComplete;

	public static IOSDialog Create(string title, string message, string yes, string no)
	{
		var dialog = new IOSDialog();
		Dialogs.Show(title, message, yes, no, answer =>
		{
			if (dialog.OnComplete != null)
				dialog.OnComplete(answer ? IOSDialogResult.YES : IOSDialogResult.NO);
		});
		return dialog;
	}
}

public class AndroidMessage
{
	public static AndroidMessage Create(string title, string message, string ok = "Ok")
	{
		Debug.Log("[message] " + title + ": " + message + " [" + ok + "]");
		return new AndroidMessage();
	}
}
