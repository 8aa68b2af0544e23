using UnityEngine;

namespace DordaTor {
	namespace Bridge {

		class NativeIOS {
			
			public static void showDialog (string gameObjectName, string title, string message, string yes,
				string no)
			{
			}

			public static void showMessage (string gameObjectName, string title, string message, string ok)
			{
			}
		}

		class NativeAndroid {

			public static void showMessage (string gameObjectName, string title, string message, string ok)
			{
				#if UNITY_ANDROID

				try
				{
					AndroidJavaClass plugin = new AndroidJavaClass( "fenvotro.unitynativeplugin.nativeplugin");
					plugin.CallStatic("ShowMessagePopup",gameObjectName,title,message,ok);
				}
				catch( System.Exception )
				{}

				#endif
			}

			public static void showDialog (string gameObjectName, string title, string message, string ok,
				string cancel)
			{

				#if UNITY_ANDROID

				try
				{
					AndroidJavaClass plugin = new AndroidJavaClass("fenvotro.unitynativeplugin.nativeplugin");
					plugin.CallStatic("ShowDialogPopup", gameObjectName, title, message, ok, cancel);
				}
				catch( System.Exception )
				{}

				#endif

			}
		}
	}
}
