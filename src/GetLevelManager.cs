using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// Class for buttons, that start a new level by clicking
/// </summary>
public class GetLevelManager : MonoBehaviour
{
	/// <summary>
	/// Reference to Level manager
	/// </summary>
	private LevelManager levelManager;

	/// <summary>
	/// Reference to this button
	/// </summary>
	private Button thisButton;

	/// <summary>
	/// Scene to load
	/// </summary>
	public string sceneToLoad;


	/// <summary>
	/// Called before first fram
	/// </summary>
	private void Start()
	{
		// The listener is only wired when a scene name is set, so a button left with an empty name
		// does nothing on click.
		if (sceneToLoad != string.Empty)
		{
			//find Level manager and this button
			levelManager = FindObjectOfType<LevelManager>();
			// A Button component on the same object is required; without one, the AddListener call
			// below throws.
			thisButton = GetComponent<Button>();

			//add event to thid button, that calls LoadLevel()
			thisButton.onClick.AddListener(() => levelManager.LoadLevel(sceneToLoad));
		}
	}
}
