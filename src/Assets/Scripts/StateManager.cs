public class StateManager
{
    // the game's state: true while the game is played
    public static bool carSelectAvailable = true;
    /// <summary>
    /// Static, so its value outlives any single scene or instance.
    /// </summary>
    public static bool shouldThingsTick = true;
}
