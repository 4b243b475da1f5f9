// Stand-in for the Facebook SDK example screens' MenuBase (Facebook.Unity.Example), an outside SDK sample: OnGUI runs GetGui,
// buttons answer the host's taps, and results are logged.
using UnityEngine;

namespace Facebook.Unity.Example
{
	public abstract class MenuBase : MonoBehaviour
	{
		protected abstract void GetGui();

		protected void OnGUI()
		{
			GetGui();
		}

		protected bool Button(string label)
		{
			return GUILayout.Button(label);
		}

		// IMGUI draws nothing and nothing is typed, so the text keeps its value.
		protected void LabelAndTextField(string label, ref string text)
		{
		}

		protected void HandleResult(IResult result)
		{
			if (result == null)
				Debug.Log("Null Response");
			else if (!string.IsNullOrEmpty(result.Error))
				Debug.Log("Error Response: " + result.Error);
			else if (result.Cancelled)
				Debug.Log("Cancelled Response");
			else
				Debug.Log("Success Response");
		}
	}
}
