using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Sets the Text on its object to the string of its key in the current language: each time the object is shown,
/// and again when the language changes.
/// </summary>
public class TextStringReplacer : MonoBehaviour
{
	[SerializeField]
	string key;

	void Awake()
	{
		NotificationCenter.DefaultCenter.AddObserver(this, "onLanguageChanged");
	}

	void OnEnable()
	{
		render();
	}

	public void render()
	{
		GetComponent<Text>().text = StringManager.Instance.get(key);
	}

	void onLanguageChanged()
	{
		render();
	}
}
