// Stand-in for Stan's Assets' Google Play and Game Center sign-in (GooglePlayConnection, GooglePlayManager, GameCenterManager),
// an outside service: connecting signs in one local player a frame later; achievements are kept and printed.
using System;
using System.Collections.Generic;
using SA.Common.Pattern;
using UnityEngine;

public class GooglePlayConnection : Singleton<GooglePlayConnection>
{
	public static event Action ActionPlayerConnected;
	public static event Action ActionPlayerDisconnected;

	public void Connect()
	{
		ServiceAnswers.Later(() =>
		{
			GooglePlayManager.Instance.player = new GooglePlayerTemplate("local-player", "Local Player");
			GooglePlayManager.Instance.currentAccount = "local-player@localhost";
			if (ActionPlayerConnected != null)
				ActionPlayerConnected();
		});
	}
}

public class GooglePlayerTemplate
{
	public readonly string playerId;
	public readonly string name;

	public GooglePlayerTemplate(string playerId, string name)
	{
		this.playerId = playerId;
		this.name = name;
	}
}

public class GooglePlayManager : Singleton<GooglePlayManager>
{
	public GooglePlayerTemplate player;
	public string currentAccount;

	readonly List<string> achievements = new List<string>();

	public void UnlockAchievementById(string id)
	{
		if (!achievements.Contains(id))
			achievements.Add(id);
	}

	public void ShowAchievementsUI()
	{
		Debug.Log("[achievements] unlocked: " + string.Join(", ", achievements));
	}
}

public static class GameCenterManager
{
	public static readonly GameCenterPlayer Player = new GameCenterPlayer();
}

public class GameCenterPlayer
{
	public readonly string Id = "local-player";
}
