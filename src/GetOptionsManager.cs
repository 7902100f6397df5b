using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// Class that swops logical value of toggle
/// </summary>
public class GetOptionsManager : MonoBehaviour
{
	/// <summary>
	/// Reference to OptionsManager
	/// </summary>
	private OptionsManager optionsManager;

	/// <summary>
	/// Reference to Toggle, on which this script is attached
	/// </summary>
	private Toggle thisToggle;

	/// <summary>
	/// Bool indicating if this Toogle should switch fullscreen
	/// </summary>
	public bool switchFullscreen;

	/// <summary>
	/// Bool indicating if this toggle should switch mute
	/// </summary>
	public bool switchMute;
	

	/// <summary>
	/// Called before first frame
	/// </summary>
	void Start()
	{
		//getting OptionsManager and this Toogle
		optionsManager = FindObjectOfType<OptionsManager>();
		// The toggle's starting state is set before the listener is attached, so the initial sync
		// does not fire the switch.
		thisToggle = this.gameObject.GetComponent<Toggle>();

		//if this Toogle should switch fullscreen
		if (switchFullscreen && !switchMute)
		{
			//change logical value
			if (Screen.fullScreen)
				thisToggle.isOn = true;
			else
				thisToggle.isOn = false;

			//attach event to this Toogle, that switches fullscreen
			thisToggle.onValueChanged.AddListener((bool a) => optionsManager.switchFullscreen());
		}
		//if this Toogle: switches mute and not switches fullscreen
		else if (switchMute && !switchFullscreen)
		{
			//change logical value
			if (optionsManager.IsMute())
				thisToggle.isOn = true;
			else
				thisToggle.isOn = false;

			//attach event to this Toogle, that mutes game
			thisToggle.onValueChanged.AddListener((bool a) => optionsManager.mute());
		}
		//error
		else
			Debug.LogError("Toogle cannot mute and set fullscreen at the same time.");
	}
}
