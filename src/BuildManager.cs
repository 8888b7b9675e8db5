/*
 * Loads a build's options and UI strings once, on Awake, from two JSON text assets, and keeps them
 * as public objects for other code to read. Opt carries settings such as the logo type, the
 * network data file and lists of mission indexes. Lang carries the display texts.
 */
using UnityEngine;
using LitJson;

public class VideoHookOpt
{
    public int[] missionIndexes;
    public string videoName;
    public string subtitleName;
}

public class Opt
{
    public int logoType;
    public string networkDataObjectFile;
    public string photonRoomNameKey;
    public int[] scoreBoardDisableMissionIndexes;
    public VideoHookOpt[] discussionVideoHooks;
}

public class Lang
{
    public string FaildAccount;
    public string SuccessAccount;
    public string DonwloadMission;
    public string FaildMac;

    public string Next;
    public string Back;

    public string InputInstitutionName;
    public string InputClassName;
    public string InputTheNumberOfPeople;
    public string GuideLetter;


    public string ProfileInputRequired;
    public string RequireInstitutionName;
    public string RequireClassName;
    public string RequireTheNumberOfPeople;
    public string ExitApp;
    public string Logout;
    public string Help;

    public string TeamInformation;
    public string MissionSelection;
    public string AccountInfomation;
    public string MonthMissionCnt;
    public string MonthSelection;
    public string[] Months;
    public string Completion;
    public string RegistProfile;
    public string plzInput;
}

public class BuildManager : Singleton<BuildManager>
{
    public Opt opt;
    public Lang lang;

    void Awake()
    {
		string cfgName = "BRIRITRA";

        cfgName = "ODYSSEY_LANG_KR";
        // The config name picks the folder Resources/BuildCfgs/<name>/ that both assets are read
        // from. Resources.Load returns null for an absent asset, so each file must exist or
        // ToString throws.
        string optStr = Resources.Load<TextAsset>("BuildCfgs/" + cfgName + "/opt").ToString();
        string langStr = Resources.Load<TextAsset>("BuildCfgs/" + cfgName + "/lang").ToString();

        // LitJson fills fields by matching JSON keys to field names, so a key missing from the
        // file leaves its field at the default, such as null.
        opt = JsonMapper.ToObject<Opt>(optStr);
        lang = JsonMapper.ToObject<Lang>(langStr);
    }        
}
