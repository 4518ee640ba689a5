// Stand-in for Google Play Games (a sign-in service, with its leaderboards and achievements). The account
// state is a host setting: signed in, signed out (the silent sign-in fails; an explicit sign-in signs the
// player in) or not installed. Leaderboards and achievements are kept in memory: each player's best (lowest)
// reported time is kept, and scores come back ranked, from the top or centred on the player, for everyone
// or for the host's friends of the player. LoadUsers gives each profile a placeholder image, but none to the
// players the host lists without one, as the service gives none to a player with no profile picture.
using System;
using System.Collections.Generic;
using System.Linq;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	public enum AccountState { SignedIn, SignedOut, NotInstalled }

	public class PlayGamesPlatform : ISocialPlatform
	{
		/// <summary>Host settings.</summary>
		public static AccountState Account = AccountState.SignedIn;
		public static string PlayerId = "g-player", PlayerName = "Player";
		public static readonly HashSet<string> Friends = new HashSet<string>();
		public static readonly Dictionary<string, string> Names = new Dictionary<string, string>();
		public static readonly HashSet<string> WithoutImage = new HashSet<string>();
		public static readonly List<(string id, string title, string description, int steps)> Achievements = new List<(string, string, string, int)>();

		/// <summary>Board, then player, then best score.</summary>
		public static readonly Dictionary<string, Dictionary<string, long>> Boards = new Dictionary<string, Dictionary<string, long>>();
		/// <summary>Achievement id, then percent completed.</summary>
		public static readonly Dictionary<string, double> Progress = new Dictionary<string, double>();

		public static bool DebugLogEnabled;
		public static PlayGamesPlatform Instance { get; } = new PlayGamesPlatform();

		sealed class Profile : ILocalUser, IScore
		{
			public string id { get; set; }
			public string userName { get; set; }
			public Texture2D image { get; set; }
			public bool authenticated { get; set; }
			public string userID => id;
			public long value { get; set; }
			public int rank { get; set; }
			public void Authenticate(Action<bool> callback) => Instance.SignIn(false, callback);
		}

		readonly Profile user = new Profile();

		public ILocalUser localUser => user;

		public static PlayGamesPlatform Activate()
		{
			Social.Active = Instance;
			return Instance;
		}

		public void Authenticate(Action<bool> callback, bool silent) => SignIn(silent, callback);

		void SignIn(bool silent, Action<bool> callback)
		{
			if (!silent && Account == AccountState.SignedOut) Account = AccountState.SignedIn;
			user.authenticated = Account == AccountState.SignedIn;
			user.id = user.authenticated ? PlayerId : "0";
			user.userName = user.authenticated ? PlayerName : "Lerpz";
			callback(user.authenticated);
		}

		public void ReportScore(long score, string board, Action<bool> callback)
		{
			if (!user.authenticated) { callback(false); return; }
			if (!Boards.TryGetValue(board, out var scores)) Boards[board] = scores = new Dictionary<string, long>();
			if (!scores.TryGetValue(user.id, out long best) || score < best) scores[user.id] = score;
			Console.WriteLine("[play games] score " + score + " on " + board);
			callback(true);
		}

		/// <summary>
		/// Here timeSpan is ignored and every stored best comes back, whereas the Play Games
		/// service returns only scores from the requested daily, weekly or all-time window.
		/// </summary>
		public void LoadScores(string board, LeaderboardStart start, int rowCount, LeaderboardCollection collection, LeaderboardTimeSpan timeSpan, Action<LeaderboardScoreData> callback)
		{
			Boards.TryGetValue(board, out var scores);
			var ranked = (scores ?? new Dictionary<string, long>())
				.Where(s => collection == LeaderboardCollection.Public || s.Key == user.id || Friends.Contains(s.Key))
				.OrderBy(s => s.Value).ThenBy(s => s.Key)
				.Select((s, i) => new Profile { id = s.Key, value = s.Value, rank = i + 1 }).ToList();
			int first = 0;
			if (start == LeaderboardStart.PlayerCentered)
			{
				int mine = ranked.FindIndex(s => s.id == user.id);
				first = mine < 0 ? ranked.Count : Math.Max(0, mine - (rowCount - 1) / 2);
			}
			callback(new LeaderboardScoreData { Scores = ranked.Skip(first).Take(rowCount).ToArray<IScore>() });
		}

		public void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback)
		{
			callback(userIDs.Select(id => new Profile
			{
				id = id,
				userName = id == user.id ? user.userName : Names.TryGetValue(id, out string n) ? n : id,
				image = WithoutImage.Contains(id) ? null : new Texture2D(96, 96) { name = "avatar " + id }
			}).ToArray<IUserProfile>());
		}

		sealed class Achievement : IAchievementDescription, IAchievement
		{
			public string id { get; set; }
			public string title { get; set; }
			public string unachievedDescription { get; set; }
			public double percentCompleted { get; set; }
			public bool completed => percentCompleted >= 100;
		}

		public void LoadAchievementDescriptions(Action<IAchievementDescription[]> callback) =>
			callback(Achievements.Select(a => new Achievement { id = a.id, title = a.title, unachievedDescription = a.description }).ToArray<IAchievementDescription>());

		public void LoadAchievements(Action<IAchievement[]> callback) =>
			callback(Progress.Select(p => new Achievement { id = p.Key, percentCompleted = p.Value }).ToArray<IAchievement>());

		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			if (user.authenticated) SetProgress(achievementID, Math.Max(progress, Progress.TryGetValue(achievementID, out double p) ? p : 0));
			callback(user.authenticated);
		}

		public void IncrementAchievement(string achievementID, int steps, Action<bool> callback)
		{
			int total = Achievements.Where(a => a.id == achievementID).Select(a => a.steps).FirstOrDefault();
			double done = Progress.TryGetValue(achievementID, out double p) ? p : 0;
			if (user.authenticated) SetProgress(achievementID, Math.Min(100, done + steps * 100.0 / (total > 0 ? total : 100)));
			callback(user.authenticated);
		}

		static void SetProgress(string achievementID, double percent)
		{
			Progress[achievementID] = percent;
			Console.WriteLine("[play games] achievement " + achievementID + " " + percent.ToString("0.#", System.Globalization.CultureInfo.InvariantCulture) + "%");
		}

		/// <summary>
		/// Only prints a line; the Play Games plugin opens its achievements screen instead.
		/// </summary>
		public void ShowAchievementsUI()
		{
			Console.WriteLine("[play games] achievements shown");
		}
	}
}

namespace GooglePlayGames.BasicApi
{
	public enum LeaderboardStart { TopScores = 1, PlayerCentered = 2 }
	public enum LeaderboardCollection { Public = 1, Social = 2 }
	public enum LeaderboardTimeSpan { Daily = 1, Weekly = 2, AllTime = 3 }

	public class LeaderboardScoreData
	{
		public IScore[] Scores { get; internal set; }
	}
}

namespace GooglePlayGames.OurUtils
{
	public static class PlatformUtils
	{
		/// <summary>False when Play Games is not installed.</summary>
		public static bool Supported => PlayGamesPlatform.Account != AccountState.NotInstalled;
	}
}
