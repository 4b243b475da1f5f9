using UnityEngine;
using DG.Tweening;

/// <summary>
/// The in-game bottom HUD with the hint button: slides up while a level is played.
/// </summary>
public class BottomSection : MonoBehaviour
{
	public static BottomSection Instance;

	public GameObject panel;
	public float hidden_offset = -300f;
	public float slide_duration = 0.3f;

	private float shown_y;
	private Tween slide_tween;

	void Awake()
	{
		Instance = this;
		shown_y = panel.transform.localPosition.y;
		// Hidden until a level is played.
		panel.transform.localPosition += new Vector3(0, hidden_offset, 0);
		panel.SetActive(false);
	}

	public void ShowPanel(bool show)
	{
		slide_tween.Kill();
		if (show)
		{
			panel.SetActive(true);
			slide_tween = panel.transform.DOLocalMoveY(shown_y, slide_duration);
		}
		else
		{
			slide_tween = panel.transform.DOLocalMoveY(shown_y + hidden_offset, slide_duration).OnComplete(() => panel.SetActive(false));
		}
	}
}
