/*
 * Keeps one persistent MonoBehaviour that forwards message and dialog popup requests to the
 * Android native plugin and receives the plugin's button callbacks. The Instance getter finds an
 * existing component or creates one, and in either case marks it to survive scene loads.
 */
using UnityEngine;
using DordaTor.Bridge;
using DordaTor;

public class NativeBridge : MonoBehaviour 
{

	#region Singleton Methods
	/// <summary>
	/// Gets the singleton instance of NativeBridge and
	/// applies DontDestroyOnLoad.
	/// This function can safely be used when returning to a scene
	/// after a previous instance was applied DontDestroyOnLoad.
	/// </summary>
	public static NativeBridge Instance { 
		get {
			if(instance == null) {
				instance = (NativeBridge) FindObjectOfType(typeof(NativeBridge));
				 
				// With more than one in the scene, the first one found is kept across loads and
				// returned without going through the creation path.
				if (FindObjectsOfType(typeof(NativeBridge)).Length > 1) {
					DontDestroyOnLoad(instance.gameObject);
					
					Debug.LogError("[Singleton] Something went really wrong  - there should never be more than 1 singleton! Reopening the scene might fix it.");
					return instance;
				}
				
				if (instance == null) {
					GameObject singleton = new GameObject();
					instance = singleton.AddComponent<NativeBridge>();
					singleton.name = "(singleton) "+ typeof(NativeBridge).ToString();
					
					DontDestroyOnLoad(singleton);
					
					Debug.Log("[Singleton] An instance of " + typeof(NativeBridge) + 
					          " is needed in the scene, so '" + singleton +
					          "' was created with DontDestroyOnLoad.");
				} else {
					DontDestroyOnLoad(instance.gameObject);
					
					Debug.Log ("[Singleton] Using instance already created: " + 
					           instance.gameObject.name);
				}
			}
			
			return instance;
		}
	}

	private static NativeBridge instance;

	#endregion

	public void ShowMessage(string title, string msg, string btnOk)
	{
		// Goes only through the Android bridge; on other builds that call's body is compiled out,
		// so nothing is shown.
		NativeAndroid.showMessage (Instance.gameObject.name, title, msg, btnOk);
	}

	public void ShowDialog(string title, string msg, string btnOk, string cancel)
	{
		NativeAndroid.showDialog (Instance.gameObject.name, title, msg, btnOk, cancel);
	}

	public void OnMessagePopUpCallBack( string buttonIndex )
	{
		// Quits for any button; the index argument is not read.
		Application.Quit ();
	}

	public void OnDialogPopUpCallBack( string buttonIndex )
	{
	}
}
