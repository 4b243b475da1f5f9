/*
 * Toggles a help panel on click. Start hides the panel, because open begins false, and fills the
 * text with editor usage instructions. Each click flips open and applies it with SetActive.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class InfoPanel : MonoBehaviour, IPointerClickHandler {

	bool open = false;

	public GameObject panel;
	public Text info_text;

	// Use this for initialization
	void Start () {

		HideOrShow ();

        info_text.text = "1. Click on tiles to create draggable tiles" +
        "\n - Click again to make a vertical pair (if possible)"+
        "\n - Click again to make static" +
        "\n\n2. Click on the tile counter in the top left to view the draggable tiles pane"+
        "\n - Click on a tile to hide the corresponding letter and turn it into an \'?\'"+
        "\n - Click it again to reset"+
        "\n\n3. Right click a tile to put a counter on it"+
        "\n - Right click more to add to the value on the tile"+
        "\n - Shift right click to reduce the counter by 1 until reset" +
		"\n";
	}


	void HideOrShow()
	{
		panel.SetActive(open);
	}
	
	public void OnPointerClick(PointerEventData data)
	{
		// HideOrShow only copies open onto the panel, so this flag alone holds the visible state.
		open = !open;
		HideOrShow ();
	}
}
