// Stand-in for Unity's UI and event types: UnityEngine.UI (Graphic, Image, Text, Button), UnityEngine.Events (UnityAction, UnityEvent),
// UnityEngine.EventSystems (EventSystem, IPointerClickHandler, PointerEventData) and UnityEngine.SceneManagement (SceneManager).
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public class UnityEvent
	{
		readonly List<UnityAction> m_Calls = new List<UnityAction>();
		public void AddListener(UnityAction call) => m_Calls.Add(call);
		public void Invoke()
		{
			foreach (var call in m_Calls.ToArray())
				call();
		}
	}
}

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public class Graphic : MonoBehaviour
	{
		[SerializeField] Color m_Color = Color.white;
		public virtual Color color { get => m_Color; set => m_Color = value; }
		public RectTransform rectTransform => transform as RectTransform;
	}

	public class Image : Graphic
	{
		[SerializeField] Sprite m_Sprite;
		public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
	}

	public class Text : Graphic
	{
		[SerializeField] string m_Text = "";
		public virtual string text { get => m_Text; set => m_Text = value; }
	}

	/// <summary>
	/// Unlike Unity's Button, this stub does not implement IPointerClickHandler, so nothing in it
	/// invokes onClick or checks interactable on a click; whatever drives clicks must do both.
	/// </summary>
	public class Button : MonoBehaviour
	{
		[SerializeField] bool m_Interactable = true;
		public bool interactable { get => m_Interactable; set => m_Interactable = value; }
		public UnityEvent onClick { get; set; } = new UnityEvent();
	}
}

namespace UnityEngine.EventSystems
{
	public interface IPointerClickHandler
	{
		void OnPointerClick(PointerEventData eventData);
	}

	public class PointerEventData
	{
		public PointerEventData(EventSystem eventSystem) { }
	}

	public class EventSystem : MonoBehaviour
	{
		[SerializeField] int m_DragThreshold = 10;
		public static EventSystem current { get; set; }
		public int pixelDragThreshold { get => m_DragThreshold; set => m_DragThreshold = value; }

		void Awake()
		{
			current = this;
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		public static void LoadScene(string sceneName) => Engine.LoadScene(sceneName);
	}
}
