using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The loading scene's one behaviour: loads the four tables, then the game scene, which reads them
/// in Awake.
/// </summary>
public class GameLoader : MonoBehaviour
{
	public string game_scene = "Game";

	void Start()
	{
		DB.Reload(() => SceneManager.LoadScene(game_scene));
	}
}
