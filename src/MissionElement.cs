/*
 * A mission list button. Initalize shows the mission's name and remembers its list index. A click
 * stores the mission and index as current in the mission controller, passes the file names of its
 * description, animation and ending videos and their subtitles to the video controller under a
 * folder named after the mission, and switches to the contents menu once those videos have loaded.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using NetworkTables;

public class MissionElement : MonoBehaviour
{
	[SerializeField]
	private Text MissionText;

	Table_Account.mission_info MyMission;

	int index = -1;

	public void Initalize(Table_Account.mission_info Mission, int index)
	{
		MyMission = Mission;
		MissionText.text = Mission.name;
		this.index = index;
	}

	public void OnClickMissionButton()
	{
		Singleton<DataManager>.Instance.GetMissionController().CurrentMissionIndex = index;
		Singleton<DataManager>.Instance.GetMissionController().CurrentMission = MyMission;

		string missionName = MyMission.name;
		// Only the last path segment of each URL is kept; for example ".../m1/intro.mp4" gives
		// "intro.mp4".
		string descFileName = Path.GetFileName(MyMission.desc_file_url);
		string aniFileName = Path.GetFileName(MyMission.ani_file_url);
		string endFileName = Path.GetFileName(MyMission.ending_file_url);

		string aniSubtitleName = Path.GetFileName(MyMission.ani_subtitle_file_url);
		string descSubtitleName = Path.GetFileName(MyMission.desc_subtitle_file_url);
		string endSubtitleName = Path.GetFileName(MyMission.ending_subtitle_file_url);

		// The folder argument is the mission name plus "/", so a mission named "m1" looks in
		// "m1/".
		Singleton<DataManager>.Instance.GetVideoController().InitMissionVideo(missionName + "/", descFileName, aniFileName, descSubtitleName, aniSubtitleName, endFileName, endSubtitleName);
		Singleton<DataManager>.Instance.GetVideoController().OnComplateLoadMissionVideos_Event = () =>
		{
			Singleton<DataManager>.Instance.GetUIRoot().MenuController.SwitchMenu(UIMenuController.MenuIndex.Contents);
		};
	}
}
