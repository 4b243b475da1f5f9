// Stand-in for the game's AmazonDynamoManager, a wrapper around an outside cloud database: saved games and scores are kept per player
// in persistentDataPath/cloud/<player>/ (game.sav; scores.txt with one "LevelID<TAB>Score<TAB>Name<TAB>FacebookID<TAB>Date" line per score),
// and every answer comes through the events a frame after the call returns.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Answers requests from files on the device. The single instance is made on first use; a missing
/// local save reports an error instead of copying, and LoadGameState passes null, leaving
/// gameDatabytes null, when the player has no save.
/// </summary>
public class AmazonDynamoManager
{
	static AmazonDynamoManager _instance;

	public static AmazonDynamoManager Instance
	{
		get
		{
			if (_instance == null)
				_instance = new AmazonDynamoManager();
			return _instance;
		}
	}

	public event Action<List<ScoreData>> OnDataReceived;
	public event Action<string> OnSaveDataReceived;
	public event Action OnSaveDataReceivedError;
	public event Action OnSaveSubmitted;
	public event Action<string> OnSaveSubmittedError;

	public byte[] gameDatabytes;
	public string gameDataLastSaved;

	static string Cloud
	{
		get { return Path.Combine(Application.persistentDataPath, "cloud"); }
	}

	public void SaveGameState(string playerId)
	{
		string save = Path.Combine(Application.persistentDataPath, "system.txt");
		if (!File.Exists(save))
		{
			ServiceAnswers.Later(() =>
			{
				if (OnSaveSubmittedError != null)
					OnSaveSubmittedError("No saved game to send");
			});
			return;
		}
		string folder = Path.Combine(Cloud, playerId);
		Directory.CreateDirectory(folder);
		File.WriteAllBytes(Path.Combine(folder, "game.sav"), File.ReadAllBytes(save));
		ServiceAnswers.Later(() =>
		{
			if (OnSaveSubmitted != null)
				OnSaveSubmitted();
		});
	}

	public void LoadGameState(string playerId)
	{
		string file = Path.Combine(Cloud, playerId, "game.sav");
		string message = null;
		gameDatabytes = null;
		gameDataLastSaved = null;
		if (File.Exists(file))
		{
			gameDatabytes = File.ReadAllBytes(file);
			gameDataLastSaved = File.GetLastWriteTime(file).ToString("yyyy-MM-dd HH:mm");
			message = "Saved game of " + playerId + " from " + gameDataLastSaved;
		}
		ServiceAnswers.Later(() =>
		{
			if (OnSaveDataReceived != null)
				OnSaveDataReceived(message);
		});
	}

	// Every player's scores for the level, highest first.
	public void FindScoresForLevel(string levelId)
	{
		var scores = new List<ScoreData>();
		if (Directory.Exists(Cloud))
			foreach (string folder in Directory.GetDirectories(Cloud))
			{
				string file = Path.Combine(folder, "scores.txt");
				if (!File.Exists(file))
					continue;
				foreach (string line in File.ReadAllLines(file))
				{
					string[] f = line.Split('\t');
					if (f.Length < 5 || f[0] != levelId)
						continue;
					scores.Add(new ScoreData { UserID = Path.GetFileName(folder), LevelID = f[0], Score = int.Parse(f[1]), Name = f[2], FacebookID = f[3], Date = f[4] });
				}
			}
		scores.Sort((a, b) => b.Score.CompareTo(a.Score));
		ServiceAnswers.Later(() =>
		{
			if (OnDataReceived != null)
				OnDataReceived(scores);
		});
	}
}
