using UnityEngine;

public class level_setting : MonoBehaviour
{
    // Seconds left on the mission clock of the level in play; game_handling counts it down.
    public static float missiontime;

    // This level's mission time, set in the scene.
    public float level_time;

    private void OnEnable()
    {
        missiontime = level_time;
    }
}
