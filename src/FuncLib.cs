using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Text;
using RenderHeads.Media.AVProVideo.Demos;
using UnityEngine;

/// <summary>
/// Shared helpers: work queued for a later frame, the saved login, this machine's address and the
/// encryption of the mission videos.
/// </summary>
public class FuncLib : Singleton<FuncLib>
{
    /// <summary>
    /// Actions queued by the scripts; each runs once, in a later frame.
    /// </summary>
    public List<Action> Events = new List<Action>();

    // The program's own key for the mission video files.
    static readonly byte[] VideoKey = SHA256.HashData(Encoding.UTF8.GetBytes("MissionVideos/ODYSSEY"));

    void Update()
    {
        List<Action> queued = Events.ToList();
        Events.Clear();

        foreach (Action iter in queued)
        {
            iter();
        }
    }

    //===================================
    // account
    static string GetAccountPath()
    {
        return Application.dataPath + "/AccountData.bin";
    }

    /// <summary>
    /// A missing or unreadable file gives an empty account, whose ID is null.
    /// </summary>
    public static void LoadAccount(out AccountSaveData Data)
    {
        Data = new AccountSaveData();

        try
        {
            if (File.Exists(GetAccountPath()))
            {
                Data = JsonUtility.FromJson<AccountSaveData>(File.ReadAllText(GetAccountPath()));
            }
        }
        catch (Exception)
        {
            Data = new AccountSaveData();
        }
    }

    public static void SaveAccount(AccountSaveData Data)
    {
        File.WriteAllText(GetAccountPath(), JsonUtility.ToJson(Data));
    }

    /// <summary>
    /// The hardware address of the first network adapter that has one, as hexadecimal text.
    /// </summary>
    public static string GetMacAddress()
    {
        return NetworkInterface.GetAllNetworkInterfaces()
            .Where(iter => iter.NetworkInterfaceType != NetworkInterfaceType.Loopback)
            .Select(iter => iter.GetPhysicalAddress().ToString())
            .FirstOrDefault(iter => iter.Length > 0 && iter.Any(c => c != '0')) ?? "";
    }

    //===================================
    // mission videos
    public static string GetMissionVideoDecryptPath(string MissionFolder, string FileName)
    {
        return Application.streamingAssetsPath + "/MissionVideos/" + MissionFolder + FileName;
    }

    public static string GetMissionVideoEncryptPath(string MissionFolder, string FileName)
    {
        return GetMissionVideoDecryptPath(MissionFolder, FileName) + ".aes";
    }

    /// <summary>
    /// AES-CBC with the program's key; the file is the random IV followed by the cipher text.
    /// </summary>
    public static void EncryptFile(string FromPath, string ToPath)
    {
        using (Aes aes = Aes.Create())
        {
            aes.Key = VideoKey;
            aes.GenerateIV();
            byte[] cipher = aes.EncryptCbc(File.ReadAllBytes(FromPath), aes.IV);
            File.WriteAllBytes(ToPath, aes.IV.Concat(cipher).ToArray());
        }
    }

    /// <summary>
    /// A missing file gives an empty buffer, the same as a mission with no such clip.
    /// </summary>
    static byte[] DecryptFile(string FromPath)
    {
        if (File.Exists(FromPath) == false)
        {
            return new byte[0];
        }

        byte[] data = File.ReadAllBytes(FromPath);
        using (Aes aes = Aes.Create())
        {
            aes.Key = VideoKey;
            return aes.DecryptCbc(data.Skip(16).ToArray(), data.Take(16).ToArray());
        }
    }

    // The plain clip stays in memory; ToPath is not written.
    public static void DecryptMissionIntroVideo(string FromPath, string ToPath, Action EndCallback)
    {
        VideoController.MissionIntroBytes = DecryptFile(FromPath);
        Instance.Events.Add(EndCallback);
    }

    public static void DecryptMissionVideo(string FromPath, string ToPath, Action EndCallback)
    {
        VideoController.MissionBytes = DecryptFile(FromPath);
        Instance.Events.Add(EndCallback);
    }

    public static void DecryptMissionEndingVideo(string FromPath, string ToPath, Action EndCallback)
    {
        VideoController.MissionEndingBytes = DecryptFile(FromPath);
        Instance.Events.Add(EndCallback);
    }
}
