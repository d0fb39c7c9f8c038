/// <summary>
/// One mission of a group: its id (unique per group), what it counts (missionTypeID, see
/// MissionsController) and the value to reach.
/// </summary>
public class MissionData
{
    public int missionID;
    public int missionTypeID;
    public int missionValue;
}
