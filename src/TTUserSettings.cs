/*
 * Exposes the vibration, music and sound-effect switches as static properties, stored through
 * TTPlayerPrefs under fixed keys with true passed as the default.
 */
using ObroVik;

public class TTUserSettings
{
	#region vibrate
	public static bool VibratesOn
	{
		get
		{
			return TTPlayerPrefs.GetBool("VibratesOn" , true);
		}

		set
		{
			TTPlayerPrefs.SetBool("VibratesOn" , value);
		}
	}
	#endregion vibrate

	#region music
	public static bool MusicOn
	{
		get
		{
			return TTPlayerPrefs.GetBool("MusicOn" , true);
		}

		set
		{
			TTPlayerPrefs.SetBool("MusicOn" , value);
		}
	}
	#endregion music

	#region sfx
	public static bool SfxOn
	{
		get
		{
			return TTPlayerPrefs.GetBool("SfxOn" , true);
		}

		set
		{
			TTPlayerPrefs.SetBool("SfxOn" , value);
		}
	}
	#endregion sfx
}
