using UnityEngine;

public class LevelManager : MonoBehaviour
{
    public static void LevelCompleted()
    {
        // The level's reward goes to the total, and CurrentLevel (1-based) moves on to the next level.
        PlayerPrefs.SetInt("Score", PlayerPrefs.GetInt("Score") + game_handling.thisLevelScore);
        PlayerPrefs.SetInt("CurrentLevel", PlayerPrefs.GetInt("CurrentLevel", 1) + 1);
    }
}
