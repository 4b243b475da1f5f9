// Stand-in for TextMesh Pro's TMPro.TextMeshProUGUI and TMPro.TextMeshPro: graphics that keep their text, colour and font material; nothing is drawn.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
	public class TextMeshProUGUI : Graphic
	{
		[SerializeField] string m_text = "";
		public string text { get => m_text; set => m_text = value; }
	}

	public class TextMeshPro : Graphic
	{
		[SerializeField] string m_text = "";
		[SerializeField] Material m_sharedMaterial;
		public string text { get => m_text; set => m_text = value; }
		public Material fontSharedMaterial { get => m_sharedMaterial; set => m_sharedMaterial = value; }
	}
}
