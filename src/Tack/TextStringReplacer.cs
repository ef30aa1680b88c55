using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Sets the Text on its object to the string of its key in the current language, each time the object is shown.
/// </summary>
public class TextStringReplacer : MonoBehaviour
{
	[SerializeField]
	string key;

	void OnEnable()
	{
		render();
	}

	public void render()
	{
		GetComponent<Text>().text = StringManager.Instance.get(key);
	}
}
