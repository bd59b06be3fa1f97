// Stand-in for the Google Play Games sign-in and leaderboard service. It works on this machine
// alone: sign-in always succeeds, it keeps the best score reported per board, and showing the
// leaderboards lists them on the console.
using System;
using System.Collections.Generic;
using System.Linq;
using GooglePlayGames.BasicApi;
using UnityEngine;

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        static PlayGamesPlatform _instance;
        readonly Dictionary<string, long> _best = new Dictionary<string, long>();

        public static PlayGamesPlatform Instance { get { return _instance ?? (_instance = new PlayGamesPlatform()); } }

        public bool IsAuthenticated { get; private set; }

        /// <summary>The boards shown last, or null when none were shown yet.</summary>
        public List<LeaderboardEntry> Shown { get; private set; }

        public void Authenticate(Action<bool> callback)
        {
            IsAuthenticated = true;
            callback?.Invoke(true);
        }

        public void ReportScore(long score, string boardId, Action<bool> callback)
        {
            if (!IsAuthenticated) { callback?.Invoke(false); return; }
            if (!_best.TryGetValue(boardId, out long best) || score > best) _best[boardId] = score;
            callback?.Invoke(true);
        }

        public long? BestScore(string boardId) { return _best.TryGetValue(boardId, out long s) ? s : (long?)null; }

        /// <summary>Shows one board, or every board when boardId is null.</summary>
        public void ShowLeaderboardUI(string boardId = null)
        {
            Shown = _best.Where(p => boardId == null || p.Key == boardId).Select(p => new LeaderboardEntry(p.Key, p.Value)).ToList();
            Debug.Log("Leaderboards shown: " + (Shown.Count == 0 ? "no scores yet" : string.Join(", ", Shown.Select(e => e.BoardId + " " + e.Score))));
        }
    }
}
