using UnityEngine;
using UnityEngine.Events;

public class BackButtonDelegate : MonoBehaviour {

	public enum Action {Quit, CustomEvent}
	[Tooltip("What should Back Button on Android do")]
	public Action action = Action.Quit;

	[Tooltip("Custom Event to be fired on pressing Back Button on android")]
	public UnityEvent customEvent = null;

	void Awake ()
	{

	}

	/// <summary>
	/// GetKeyDown is true only on the frame the key goes down, so Quit or the custom event fires once
	/// for one press.
	/// </summary>
	void Update ()
	{
		// On pressing Android Back Button
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			if(action == BackButtonDelegate.Action.Quit)
				Application.Quit();				// Quit Application
			else if(this.action == BackButtonDelegate.Action.CustomEvent)
				customEvent.Invoke();			// Call listeners
		}
	}
}
