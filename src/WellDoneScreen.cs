using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Throws the pooled confetti when a level is won.
/// </summary>
public class WellDoneScreen : MonoBehaviour
{
	public static List<Confetti> available_confetti = new List<Confetti>();
	public static List<Confetti> in_use_confetti = new List<Confetti>();

	public Confetti confetti_prefab;
	public int confetti_count = 30;
	public Vector2 spread = new Vector2(400f, 600f);
	public float duration = 1.5f;
	public float show_delay = 0.5f;

	void Start()
	{
		// The lists are static, so pieces from an earlier scene are dropped.
		available_confetti.Clear();
		in_use_confetti.Clear();

		for (int i = 0; i < confetti_count; i++)
		{
			Confetti c = Instantiate(confetti_prefab);
			c.transform.SetParent(transform, false);
			c.transform.localPosition = new Vector3(-10000, 0f);
			available_confetti.Add(c);
		}

		BoardManager.Instance.onGameWon += OnGameWon;
	}

	void OnGameWon()
	{
		Invoke("ThrowConfetti", show_delay);
	}

	void ThrowConfetti()
	{
		// StartMoving moves each piece to in_use_confetti, so a copy is walked.
		foreach (Confetti c in available_confetti.ToArray())
		{
			Vector3 destination = new Vector3(Random.Range(-spread.x, spread.x), Random.Range(-spread.y, spread.y));
			c.StartMoving(destination, duration * Random.Range(0.75f, 1.25f));
		}
	}
}
