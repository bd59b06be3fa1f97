using GooglePlayGames;

namespace JALRATRA
{
    /// <summary>
    /// Reports the best scores to the sign-in and leaderboard service and shows its boards. The
    /// player is signed in when the services start.
    /// </summary>
    public class LeaderboardManager : IService, ILeaderboardManager
    {
        public void Init()
        {
            PlayGamesPlatform.Instance.Authenticate(null);
        }

        public void Update()
        {
        }

        public void OnAddScoreToLeaderBorad(string leaderboardId, int score)
        {
            if (PlayGamesPlatform.Instance.IsAuthenticated)
            {
                PlayGamesPlatform.Instance.ReportScore(score, leaderboardId, null);
            }
        }

        /// <summary>
        /// Shows every board, signing in first when needed.
        /// </summary>
        public void OnShowLeaderBoard()
        {
            if (PlayGamesPlatform.Instance.IsAuthenticated)
            {
                PlayGamesPlatform.Instance.ShowLeaderboardUI();
                return;
            }
            PlayGamesPlatform.Instance.Authenticate(success =>
            {
                if (success)
                    PlayGamesPlatform.Instance.ShowLeaderboardUI();
            });
        }

        public void ShowLeaderBoardIfAuthenticated(string leaderboardId)
        {
            if (PlayGamesPlatform.Instance.IsAuthenticated)
            {
                PlayGamesPlatform.Instance.ShowLeaderboardUI(leaderboardId);
            }
        }
    }
}
