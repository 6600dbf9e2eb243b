/*
 * Holds the identifier strings for one leaderboard and seventeen achievements as public constants.
 * C# copies a const value into each calling assembly at compile time, so a changed identifier only
 * takes effect once the callers are rebuilt.
 */
using UnityEngine;

/// <summary>
/// Achievements IDs and Leaderboards IDs are configured on Google Play Services Platform
/// </summary>
public static class GPG
{
	/// <summary>
	/// Each value is an opaque identifier taken as is from the service configuration, so a single
	/// altered character makes it point nowhere.
	/// </summary>
	public const string leaderboard_spinner_vs_monsters = "CgkIzrC9nKgWEAIQAA";

	/// Strings identificadores:
	public const string achievement_full_speed_ahead 		 	  = "CgkIzrC9nKgWEAIQAQ"; 
	public const string achievement_dont_stop_me_now 		 	  = "CgkIzrC9nKgWEAIQAw"; 
	public const string achievement_near_death_experience  	  = "CgkIzrC9nKgWEAIQAg"; 
	public const string achievement_cant_stop_wont_stop 	 	  = "CgkIzrC9nKgWEAIQEA"; 
	public const string achievement_the_fearless	 		 	  = "CgkIzrC9nKgWEAIQDQ"; 
	public const string achievement_the_survivor 		 		  = "CgkIzrC9nKgWEAIQCw";     
	public const string achievement_blitzkrieg             = "CgkIzrC9nKgWEAIQDw";    
	public const string achievement_spin_to_win 			 	  = "CgkIzrC9nKgWEAIQEQ";
	public const string achievement_fast__furious 		 	  = "CgkIzrC9nKgWEAIQDg";  
	public const string achievement_the_untouchable 	 	  = "CgkIzrC9nKgWEAIQDA"; 
	public const string achievement_master_spinner           = "CgkIzrC9nKgWEAIQCg";    
	public const string achievement_not_so_tough_now  	 	  = "CgkIzrC9nKgWEAIQBA"; 
	public const string achievement_neutralized 	 	 	  = "CgkIzrC9nKgWEAIQBg"; 
	public const string achievement_your_defenses_are_weak  = "CgkIzrC9nKgWEAIQBQ"; 

	/// <summary>
	/// These three achievements are tied to skin unlocks, kept apart from the gameplay achievements
	/// above.
	/// </summary>
	public const string achievement_skin_a_unlocked 	 	  	      = "CgkIzrC9nKgWEAIQBw"; 
	public const string achievement_skin_b_unlocked 	 	  	      = "CgkIzrC9nKgWEAIQCA"; 
	public const string achievement_skin_c_unlocked 	 	  	      = "CgkIzrC9nKgWEAIQCQ"; 
}
