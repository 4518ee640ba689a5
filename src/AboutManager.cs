/*
 * Makes a menu item react to gaze or pointer events from its VRInteractiveItem: hovering enlarges
 * it, shows the Site object and plays a beep, and leaving shrinks it and hides Site again.
 */
using UnityEngine;

/// <summary>
/// Class - Menu Controller
/// </summary>
public class AboutManager : MonoBehaviour
{
	public GameObject Site;

	// -------------------
	// VRI: Interactive item on the menu that reacts to clicks/touches
	// -------------------

	[SerializeField] public VRInteractiveItem InteractiveItem;

	#region - Unity Methods -

	/// <summary>
	/// Listeners are added here and removed in OnDestroy, so InteractiveItem must be assigned
	/// before Start runs.
	/// </summary>
	private void Start()
	{
		AddListners();
	}

	private void OnDestroy()
	{
		RemoveListners();
	}
	#endregion

	private void AddListners()
	{
		InteractiveItem.OnOver += HandleOver;
		InteractiveItem.OnOut += HandleOut;
		InteractiveItem.OnClick += HandleClick;
		InteractiveItem.OnDoubleClick += HandleDoubleClick;
	}

	private void RemoveListners()
	{
		InteractiveItem.OnOver -= HandleOver;
		InteractiveItem.OnOut -= HandleOut;
		InteractiveItem.OnClick -= HandleClick;
		InteractiveItem.OnDoubleClick -= HandleDoubleClick;
	}

	private void HandleOver()
	{
		// The 0.8 scale on hover against the 0.6 set in HandleOut makes the highlight, and Site
		// stays visible only between the two events.
		this.gameObject.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
		Site.SetActive(true);
		AudioSource.PlayClipAtPoint(GameController.Instance.ScenarioManager.Chooser.BeepSound1, Vector3.zero);
	}

	private void HandleOut()
	{
		this.gameObject.transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
		Site.SetActive(false);
	}

	private void HandleClick()
	{
	}

	private void HandleDoubleClick()
	{
	}

} //END CLASS
