// Stand-in for the sign-in, achievements, events and leaderboards service (Google Play Games): it accepts sign-in,
// records what it is sent and prints a line for each; it reaches no network.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GooglePlayGames
{
	public class PlayGamesPlatform
	{
		public static PlayGamesPlatform Instance { get; private set; } = new PlayGamesPlatform();
		bool authenticated;
		public readonly List<string> achievements = new List<string>();
		public readonly Dictionary<string, uint> events = new Dictionary<string, uint>();
		public readonly List<KeyValuePair<string, long>> scores = new List<KeyValuePair<string, long>>();

		/// <summary>A fresh service, as at a new start of the program.</summary>
		public static PlayGamesPlatform Activate() { Instance = new PlayGamesPlatform(); return Instance; }

		public void Authenticate(Action<bool> callback)
		{
			authenticated = true;
			Engine.Print("[services] signed in");
			callback?.Invoke(true);
		}
		public bool IsAuthenticated() { return authenticated; }

		public void ReportProgress(string achievementId, double progress, Action<bool> callback)
		{
			if (!achievements.Contains(achievementId)) achievements.Add(achievementId);
			Engine.Print("[services] achievement " + achievementId + " " + progress);
			callback?.Invoke(authenticated);
		}
		public void IncrementEvent(string eventId, uint steps)
		{
			events.TryGetValue(eventId, out uint n);
			events[eventId] = n + steps;
			Engine.Print("[services] event " + eventId + " +" + steps);
		}
		public void ReportScore(long score, string board, Action<bool> callback)
		{
			scores.Add(new KeyValuePair<string, long>(board, score));
			Engine.Print("[services] score " + score + " on " + board);
			callback?.Invoke(authenticated);
		}
		public void ShowAchievementsUI() { Engine.Print("[services] achievements shown"); }
		public void ShowLeaderboardUI(string board) { Engine.Print("[services] leaderboard " + board + " shown"); }
	}
}

// Empty stand-ins for the plug-in types that the plug-in fragments in src name.
namespace GooglePlayGames.BasicApi
{
	public enum CommonStatusCodes { Success = 0 }
	public class PlayerStats { }
}
namespace GooglePlayGames.BasicApi.Multiplayer
{
	public class Invitation { }
}
namespace GooglePlayGames.Native.PInvoke
{
	public class PlatformConfiguration { }
}
namespace Com.Google.Android.Gms.Common.Api
{
	public class Status { }
	public class PendingResult<R> { }
	public class GoogleApiClient { }
}
namespace Com.Google.Android.Gms.Games.Stats
{
	public class PlayerStats { }
	public class Stats_LoadPlayerStatsResultObject { }
}
