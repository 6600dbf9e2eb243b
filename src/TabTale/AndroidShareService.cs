/*
 * Shares text on Android by building an ACTION_SEND intent through Unity's Java bridge and opening
 * the system share chooser from the current Unity activity.
 */
using System;
using UnityEngine;

namespace TabTale
{
	/// <summary>
	/// The android native share
	/// </summary>
	public class AndroidShareService : IShareServiceImplentation 
	{
		public AndroidShareService()
		{
		}

		public void Init() {

		}

		public void ShareWithImage(string shareSubject, string shareBodyText, string appStoreUrl, string shareHeadLine, byte[] screenShotData)
		{
			// Headline, body and store link each go on their own line, for example "Wow\nI scored
			// 10\nlink".
			string shareString = string.Format("{0}\n{1}\n{2}", shareHeadLine, shareBodyText, appStoreUrl);
			Debug.Log("UNISHARE: started");
			
			string tempPath = Application.persistentDataPath + "/" + "screenShot.png";
			
			AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
			AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
			// On the Java side, setAction and putExtra return the intent itself, hence
			// Call<AndroidJavaObject> rather than a void Call.
			intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
			
			var uriClass = new AndroidJavaClass("android.net.Uri");
			
			Debug.Log("UNISHARE: Should share screenshot on android - " + false);
			
			
			// The text/plain type makes the chooser list only apps that accept plain text.
			intentObject.Call<AndroidJavaObject>("setType", "text/plain");
			intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), shareSubject);
			intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), shareString);
			
			AndroidJavaClass unityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject currentActivity = unityClass.GetStatic<AndroidJavaObject>("currentActivity");
			// Wrapping the intent in a chooser titled "Share" makes Android ask the player each
			// time instead of using a default app.
			AndroidJavaObject chooser = intentClass.CallStatic<AndroidJavaObject>("createChooser", intentObject, "Share");
			currentActivity.Call("startActivity", chooser);
		}
	}
}
