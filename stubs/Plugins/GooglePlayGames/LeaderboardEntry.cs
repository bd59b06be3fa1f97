// Stand-in for the Google Play Games service: one board's best score, as the stand-in lists it.
namespace GooglePlayGames.BasicApi
{
    public class LeaderboardEntry
    {
        public LeaderboardEntry(string boardId, long score)
        {
            BoardId = boardId;
            Score = score;
        }

        public string BoardId { get; private set; }
        public long Score { get; private set; }
    }
}
