using UnityEngine;
 
public enum SocialNetwork // Follow Caps syntax rules as this is an enum
{
	/// <summary>
	/// NoNetwork is 0, so default(SocialNetwork) means no network.
	/// </summary>
	NoNetwork,
	Facebook,
	GameCenter,
	PlayServices
} 
