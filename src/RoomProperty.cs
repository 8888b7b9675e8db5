/// <summary>
/// Keys of the shared room's properties; each is used by its name (ToString()).
/// </summary>
public enum RoomProperty
{
    MissionProgress,
    TeamNames,
    IsPlayingVideo,
    TargetTeamName,
}
