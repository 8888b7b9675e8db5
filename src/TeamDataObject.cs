/*
 * Asset and data types for team setups. LogoImages holds sprites, and TeamData lists one TeamsInfo
 * per account, each with its own TeamInfo array. Save and Load move a TeamData as JSON to and from
 * TeamData.bin in the application data folder.
 */
using System.IO;
using UnityEngine;
using System;

[System.Serializable]
public class TeamDataObject : ScriptableObject, ICloneable
{
    public Sprite[] LogoImages;

    public TeamsInfo _teamsInfo;

    public bool bInitalized;

    static TeamDataObject defaultAsset;

    static TeamDataObject saveAsset;

    [System.Serializable]
    public struct TeamData
    {
        public TeamsInfo[] TeamInfos;
    }

    [System.Serializable]
    public struct TeamsInfo
    {
        public string AccountID;
        public TeamInfo[] TeamInfos;
    }

    [System.Serializable]
    public struct TeamInfo
    {
        public int LogoIndex;
        public string TeamName;
        public bool bActived;
    }

    public TeamDataObject Clone()
    {
        // The copy is shallow: it shares LogoImages and the TeamInfos array inside _teamsInfo with
        // the source.
        return (TeamDataObject)this.MemberwiseClone();
    }

    object ICloneable.Clone()
    {
        return this.Clone();
    }

    public static void Save(TeamData Data)
    {
        string _json = JsonUtility.ToJson(Data);
        File.WriteAllText(Application.dataPath + "/TeamData.bin", _json);
    }

    public static void Load(out TeamData Data)
    {
        string _path = Application.dataPath + "/TeamData.bin";

        // A missing, unreadable or malformed file leaves Data at its default, whose TeamInfos is
        // null.
        Data = default(TeamData);

        try
        {
            if (File.Exists(_path))
            {
                Data = JsonUtility.FromJson<TeamData>(File.ReadAllText(_path));
            }
        }
        catch (Exception)
        {
            Data = default(TeamData);
        }
    }
}
