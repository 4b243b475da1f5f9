/*
 * Subscribes, in Start, to the assigned board manager's event for completing several words at
 * once.
 */
using UnityEngine;

public class BonusSystem : MonoBehaviour
{
	public BoardManager board_manager;

	// Use this for initialization
	void Start ()
	{
		board_manager.onCompleteMultipleWords += OnCompleteMultipleWords;
	}

	private void OnCompleteMultipleWords(int count)
	{
		
	}

}
