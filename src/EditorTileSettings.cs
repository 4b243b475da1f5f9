/*
 * SpawnInstance links a settings row to an EditorTile, shows its letter, and parents it under the
 * object named EditorTileSettingsScroll.
 */
using DBTypes;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class EditorTileSettings : MonoBehaviour, IPointerClickHandler
{
	public Text letter;
	public EditorTile master;

	public void SpawnInstance(EditorTile master)
	{
		this.master = master;
		this.letter.text = master.letter.ToString();
		transform.SetParent(GameObject.Find("EditorTileSettingsScroll").transform);
	}

	public void OnPointerClick(PointerEventData data)
	{

	}
}
