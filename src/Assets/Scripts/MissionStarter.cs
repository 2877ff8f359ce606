/// <summary>
/// Makes the mission current only while the starter reports a car inside.
/// </summary>
public class MissionStarter
{
    public static void SetCurrent(CStartPlayer inStarter, MissionHandler inMission)
    {
        if (inStarter.carInside)
            MissionManager.currentMission = inMission;
    }
}
