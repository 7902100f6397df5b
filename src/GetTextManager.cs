using UnityEngine;
using UnityEngine.UI;


public class GetTextManager : MonoBehaviour
{
	/// <summary>
	/// Reference to TextManager
	/// </summary>
	private TextManager textManager;

	/// <summary>
	/// Reference to Toggle, on which this script is attached
	/// </summary>
	private Toggle thisToggle;


	/// <summary>
	/// Called before first frame
	/// </summary>
	void Start()
	{
		//getting TextManager and this Toogle
		textManager = FindObjectOfType<TextManager>();
		// The language is shown before the listener is added, so setting isOn here does not switch
		// the language.
		thisToggle = this.gameObject.GetComponent<Toggle>();

		//change logical value
		if (textManager.Language == Languages.Česky)
			thisToggle.isOn = true;
		else
			thisToggle.isOn = false;

		//attach event to this Toogle, that switches language
		thisToggle.onValueChanged.AddListener((bool a) => textManager.EnCzSwitch());
	}
}
