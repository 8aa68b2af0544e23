using UnityEngine;

public class DeviceSpecs {

	public string Platform{get; private set;}
	public float Width{get; private set;}
	public float Height{get; private set;}
	public float AspectRatio{get; private set;}

	public bool IsLandscape{
		get{
			return Width > Height;
		}
	}

	public DeviceSpecs(){
		Width = Screen.width;
		Height = Screen.height;
		AspectRatio = Width / Height;

#if UNITY_WP8 || UNITY_METRO
		Platform = "uwp";
#elif UNITY_IPHONE
		Platform = "ios";
#elif UNITY_ANDROID
		Platform = "android";
#endif
	}
}
