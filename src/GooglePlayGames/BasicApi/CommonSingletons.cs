/*
 * Declares shared delegates, enums and interfaces across several namespaces: a data-source option,
 * event visibility and leaderboard query settings, an events client, player-stats loading, result
 * callbacks, platform client setup and token access. Only contracts appear here and nothing is
 * implemented, so the behaviour comes entirely from whatever implements these interfaces and
 * delegates.
 */
using System;
using Com.Google.Android.Gms.Common.Api;
using Com.Google.Android.Gms.Games.Stats;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.Events;



namespace GooglePlayGames.BasicApi
{
	public delegate void InvitationReceivedDelegate(GooglePlayGames.BasicApi.Multiplayer.Invitation invitation,bool shouldAutoAccept);
	
	/// <summary>
	/// ReadCacheOrNetwork has value 0, so it is what an unassigned DataSource field holds by
	/// default.
	/// </summary>
	public enum DataSource
	{
		ReadCacheOrNetwork,
		ReadNetworkOnly,
	}
}

namespace GooglePlayGames.BasicApi.Events
{
	/// <summary>
	/// Numbering starts at 1, so a default-initialised EventVisibility is 0 and matches neither
	/// member.
	/// </summary>
	public enum EventVisibility
	{
		Hidden = 1,
		Revealed = 2
	}
	
	public interface IEventsClient
	{
		void FetchAllEvents(DataSource source, System.Action<ResponseStatus, System.Collections.Generic.List<IEvent>> callback);

		void FetchEvent(DataSource source, string eventId, System.Action<ResponseStatus, IEvent> callback);

		/// <summary>
		/// A uint step count cannot be negative, so this call can only increase an event, never
		/// lower it.
		/// </summary>
		void IncrementEvent(string eventId, uint stepsToIncrement);
	}
}


namespace GooglePlayGames.BasicApi
{
	/// <summary>
	/// Like EventVisibility, these three enums start at 1, so their default value 0 names no
	/// member.
	/// </summary>
	public enum LeaderboardCollection
	{
		Public = 1,
		Social = 2
	}
	
	public enum LeaderboardStart
	{
		TopScores = 1, PlayerCentered = 2,
	}
	
	public enum LeaderboardTimeSpan
	{
		Daily = 1,
		Weekly = 2,
		AllTime = 3
	}
}



namespace Com.Google.Android.Gms.Games.Stats
{
	public interface Stats
	{
		Com.Google.Android.Gms.Common.Api.PendingResult<Stats_LoadPlayerStatsResultObject> loadPlayerStats(Com.Google.Android.Gms.Common.Api.GoogleApiClient apiClient, bool reload);
	}

	/// <summary>
	/// Extending Result means it meets the constraint of ResultCallback&lt;R&gt; and carries a
	/// status alongside the stats.
	/// </summary>
	public interface Stats_LoadPlayerStatsResult : Com.Google.Android.Gms.Common.Api.Result
	{
		PlayerStats getPlayerStats();
	}	
}

namespace Com.Google.Android.Gms.Common.Api
{
	public interface Result
	{
		Status getStatus();
	}

	/// <summary>
	/// The constraint lets onResult call getStatus on any result it is handed.
	/// </summary>
	public interface ResultCallback<R> where R : Result
	{
		void onResult(R result);
	}
}

namespace GooglePlayGames
{
	delegate void ReportProgress(string id, double progress, Action<bool> callback);

	interface IClientImpl
	{
		Native.PInvoke.PlatformConfiguration CreatePlatformConfiguration();
		
		TokenClient CreateTokenClient();
		
		void GetPlayerStats(IntPtr apiClient, Action<GooglePlayGames.BasicApi.CommonStatusCodes, PlayGamesLocalUser.PlayerStats> callback);
	}

	/// <summary>
	/// No member takes a callback, so each token or email read returns its string directly to the
	/// caller.
	/// </summary>
	interface TokenClient
	{
		String GetEmail();
		
		String GetAccessToken();
		
		String GetAuthorizationCode(String serverClientId);

		String GetIdToken(String serverClientId);
	}
}
