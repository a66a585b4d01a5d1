// Stand-in for the iOS Game Center plug-in: GameCenterManager (logs each call; nothing is sent).
using UnityEngine;

public static class GameCenterManager
{
    public static void init()
    {
        Debug.Log("[GameCenterManager] init");
    }

    public static void reportScore(int score, string leaderboardId)
    {
        Debug.Log("[GameCenterManager] reportScore " + score + " to " + leaderboardId);
    }

    public static void showLeaderBoards()
    {
        Debug.Log("[GameCenterManager] showLeaderBoards");
    }
}
