/// <summary>
/// The game's scores manager: holds the board id of each zero-based level and registers the
/// default leaderboards with its key.
/// </summary>
public class AestharScoresManager : Zenbevan.ScoresManager
{
	public string[] AndroidLevelId;
	public string leaderboardsKey;

	protected override void OnAwake()
	{
		AddScoreImplementation(new Zenbevan.DefaultLeaderboards(leaderboardsKey));
	}
}
