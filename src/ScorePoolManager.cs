/*
 * Pools score popups. Start makes 15 as children of this object. Requisition takes the first free
 * popup and spawns it with the score at a location. Return puts a popup back under this object,
 * parks it 1000 units below, and fires onAllScoresAwarded once every popup made is back.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// Class is used for pooling
/// </summary>
public class ScorePoolManager : MonoBehaviour {
    public static ScorePoolManager Instance;
    const int spawn_count = 15;

    List<LetterScoring> scores;
    /// <summary>
    /// Total popups made, 15 plus any overflow, compared with the pool size in Return.
    /// </summary>
    int spawned = spawn_count;
    public Action onAllScoresAwarded;

    public LetterScoring score_prefab;

    void Awake() {
        Instance = this;
    }

    void Start() {
        // The list is built in Start, so Requisition and Return must be called after Start has
        // run.
        scores = new List<LetterScoring>();
        for (int i = 0; i < spawn_count; i++) {
            LetterScoring newScore = GameObject.Instantiate(score_prefab, this.transform.position, Quaternion.identity);
            newScore.transform.SetParent(transform, false);
            scores.Add(newScore);
        }
    }

    /// <summary>
    /// When the pool is empty it logs an error, makes and counts one more popup, and calls itself,
    /// which then takes that new popup. For example, a 16th request raises spawned to 16.
    /// </summary>
    public void Requisition(Vector3 location, int score) {
        if (scores.Count > 0) {
            LetterScoring pooled = scores[0];
            scores.RemoveAt(0);
            pooled.SpawnInstance(score, location);
        } else {
            Debug.LogError("Not enough scores spawned by the spawn manager!");
            LetterScoring newScore = GameObject.Instantiate(score_prefab, this.transform.position, Quaternion.identity);
            newScore.transform.SetParent(transform, false);
            scores.Add(newScore);
            spawned++;
            Requisition(location, score);
        }
    }

    public void Return(LetterScoring popup) {
        scores.Add(popup);
        popup.transform.SetParent(transform, false);
        popup.transform.localPosition = new Vector3(0, -1000, 0);
        // The event fires only when every object made, overflow ones included, is back in the pool.
        if (scores.Count == spawned && onAllScoresAwarded != null) {
            onAllScoresAwarded();
        }
    }
}
