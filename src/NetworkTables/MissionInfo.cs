namespace NetworkTables.MissionInfo
{
}
