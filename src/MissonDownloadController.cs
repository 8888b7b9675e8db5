using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using System.Text;
using System.Net;

public class MissonDownloadController : MonoBehaviour
{
    /// <summary>
    /// One queued file: the source URL, where its bytes go, where its version text goes, and the
    /// server's version string exactly as received.
    /// </summary>
    private struct DownloadElement
    {
        public string URL;
        public string FullPath;
        public string VersionFullPath;
        public string Version;
    }

    /// <summary>
    /// Both callbacks are replaced on every ProcessMyMissionList call and read by the coroutine
    /// that call starts; either may be null.
    /// </summary>
    private System.Action<int>      OnUpdateDownloadCount_Event = null;
    private System.Action           OnComplateDownloads_Event   = null;
    /// <summary>
    /// Filled by ProcessMyMissionList and read by index in ProcessDownloadQueue until the end
    /// callback fires; it is cleared at the start of each ProcessMyMissionList call.
    /// </summary>
    private List<DownloadElement>   DownloadList                = new List<DownloadElement>();


    //===================================
    // path
    public string GetMissionDirectory()
    {
        return Application.streamingAssetsPath + "/MissionVideos";
    }

    public string MakeMissionVideoPath( string MissionName, string VideoName)
    {
        // Serves as the download target and, through IsInsideMissionDirectory, as the path under
        // test; mission "M1" and "a.mp4" give <root>/M1/a.mp4.
        return GetMissionDirectory() + "/" + MissionName + "/" + VideoName;
    }

    public string MakeVersionPath(string MissionName, string VideoName)
    {
        // The version file is the media file's whole name with ".txt" added, for example "a.mp4"
        // gives "a.mp4.txt", so "a.srt" beside it keeps its own version.
        string Name = VideoName + ".txt";
        return GetMissionDirectory() + "/" + MissionName + "/" + Name;
    }
    //===================================
    // check
    public int GetVersion(string VersionPath)
    {
        // -1 means no version is recorded, and IsDownloadTarget treats it as "must download".
        if( System.IO.File.Exists( VersionPath) == false)
        {
            return -1;
        }

        // The file holds the raw server version string that ProcessDownloadQueue wrote, turned
        // back into a number here.
        return File.ReadAllText( VersionPath).ToInt();
    }

    /// <summary>
    /// Returns true when the file must be fetched. An empty or missing name, or a path that resolves outside
    /// the mission directory, is never fetched. A file is fetched if it is not stored (an .mp4 as
    /// its ".aes" file) or has no version file, or if the stored version is below NewVersion. Example: stored 3 and new 3
    /// gives false; stored 3 and new 4 gives true.
    /// </summary>
    public bool IsDownloadTarget( string MissionName, string FileName, int NewVersion)
    {
        if(string.IsNullOrEmpty(FileName))
        {
            return false;
        }

        // This runs before any file access, so a MissionName carrying ".." never reaches
        // File.Exists.
        if( IsInsideMissionDirectory( MissionName, FileName) == false)
        {
            return false;
        }
        
        // A downloaded .mp4 is kept only as its ".aes" copy; any other file is kept as it is.
        string StoredName = Path.GetExtension( FileName) == ".mp4" ? FileName + ".aes" : FileName;
        // A missing media file forces a download even when its version file is still present.
        if( System.IO.File.Exists( GetMissionDirectory() + "/" + MissionName + "/" + StoredName) == false)
        {
            return true;
        } 

        // The version file is keyed to the plain name, so "a.mp4" is versioned by "a.mp4.txt" and
        // not by "a.mp4.aes.txt".
        string VersionPath      = MakeVersionPath(MissionName, FileName);
        int    CurrentVersion   = GetVersion(VersionPath);

        if( CurrentVersion == -1)
        {
            return true;
        }

        // An equal or higher stored version counts as current, so a server version below the
        // stored one is never fetched.
        if( CurrentVersion >= NewVersion)
        {
            return false;
        }

        return true;
    }

    private bool IsInsideMissionDirectory( string MissionName, string FileName)
    {
        // Both paths go through GetFullPath so ".." segments collapse before the comparison. The
        // base is trimmed and given exactly one separator, so a sibling such as "MissionVideos2"
        // fails the prefix test. Example: MissionName "../x" resolves beside MissionVideos and is
        // rejected. The check bounds the path by the mission root only, not by this mission's own
        // folder.
        string BaseDir  = Path.GetFullPath( GetMissionDirectory()).TrimEnd( '/', '\\') + Path.DirectorySeparatorChar;
        string Target   = Path.GetFullPath( MakeMissionVideoPath( MissionName, FileName));
        // Ordinal makes the prefix test case-sensitive.
        return Target.StartsWith( BaseDir, System.StringComparison.Ordinal);
    }

    /// <summary>
    /// Returns true only when no file of any mission in curriculum_list[0] needs a download, and
    /// returns false at the first file that does. Other curriculum entries are not checked, and an
    /// empty curriculum_list throws on index 0. The six URL and version pairs and their order must
    /// stay the same as in ProcessMyMissionList, or this check and the download queue will
    /// disagree.
    /// </summary>
    public bool IsComplateMissionFile( NetworkTables.Table_Account AccountTable)
    {
        bool bState = true;

        foreach( NetworkTables.Table_Account.mission_info[] MissionCollection in 
            AccountTable.Info.data.curriculum_list[0].missions )
        {
            foreach( NetworkTables.Table_Account.mission_info Mission in MissionCollection )
            {
                string MissionName = Mission.name;
                string FileName = "";

                // Path.GetFileName keeps only the last URL segment as the local name; a null or
                // empty URL gives a null or empty name, which IsDownloadTarget rejects.
                FileName = Path.GetFileName( Mission.ani_file_url );
                // Server versions arrive as strings and are converted with ToInt only for this
                // comparison.
                bState = IsDownloadTarget( MissionName, FileName, Mission.ani_version.ToInt() );
                if( bState == true)
                {
                    return false;
                }

                FileName = Path.GetFileName( Mission.ani_subtitle_file_url );
                bState = IsDownloadTarget(MissionName, FileName, Mission.ani_version_subtitle.ToInt() );
                if( bState == true)
                {
                    return false;
                }

                FileName = Path.GetFileName( Mission.desc_file_url );
                bState = IsDownloadTarget(MissionName, FileName, Mission.desc_version.ToInt() );
                if( bState == true)
                {
                    return false;
                }

                FileName = Path.GetFileName( Mission.desc_subtitle_file_url );
                bState = IsDownloadTarget(MissionName, FileName, Mission.desc_version_subtitle.ToInt() );
                if( bState == true)
                {
                    return false;
                }

                FileName = Path.GetFileName( Mission.ending_file_url );
                bState = IsDownloadTarget(MissionName, FileName, Mission.ending_version.ToInt() );
                if( bState == true)
                {
                    return false;
                }

                FileName = Path.GetFileName( Mission.ending_subtitle_file_url );
                bState = IsDownloadTarget(MissionName, FileName, Mission.ending_version_subtitle.ToInt() );
                if( bState == true)
                {
                    return false;
                }
            }
        }

        return true;
    }

    //=============================
    // Action
    public void ProcessMyMissionList( NetworkTables.Table_Account AccountTable, out int DownloadCount, 
        System.Action<int> OnUpdateCurrentDownload, System.Action   OnEndCallback)
    {
        // Queues every file that IsDownloadTarget selects, in mission order and in the same
        // six-file order as IsComplateMissionFile, so DownloadCount ends equal to
        // DownloadList.Count. Saving the callbacks and clearing the list here makes each call
        // start a fresh queue.
        DownloadCount   = 0;
        OnUpdateDownloadCount_Event = OnUpdateCurrentDownload;
        OnComplateDownloads_Event   = OnEndCallback;

        DownloadList.Clear();

        NetworkTables.Table_Account.user_info table = AccountTable.Info.data;

        // Only curriculum_list[0] is read; an empty list throws here, before anything is queued or
        // any callback runs.
        foreach( NetworkTables.Table_Account.mission_info[] MissionCollection in 
            table.curriculum_list[0].missions )
        {
            foreach( NetworkTables.Table_Account.mission_info Mission in MissionCollection )
            {
                string MissionName = Mission.name;
                string FileName = "";

                FileName = Path.GetFileName( Mission.ani_file_url );
                // Each hit stores the URL, the target path, the version path and the raw version
                // string; the string, not its ToInt value, is what ends up in the version file.
                if( IsDownloadTarget(MissionName, FileName, Mission.ani_version.ToInt() ) == true )
                {
                    DownloadCount++;

                    DownloadElement newEle  = new DownloadElement();
                    newEle.URL              = Mission.ani_file_url;
                    newEle.FullPath         = MakeMissionVideoPath( MissionName, FileName);
                    newEle.VersionFullPath  = MakeVersionPath( MissionName, FileName);
                    newEle.Version          = Mission.ani_version;

                    DownloadList.Add( newEle);
                }


                FileName = Path.GetFileName( Mission.ani_subtitle_file_url );
                if( IsDownloadTarget(MissionName, FileName, Mission.ani_version_subtitle.ToInt() ) == true )
                {
                    DownloadCount++;

                    DownloadElement newEle  = new DownloadElement();
                    newEle.URL              = Mission.ani_subtitle_file_url;
                    newEle.FullPath         = MakeMissionVideoPath( MissionName, FileName);
                    newEle.VersionFullPath  = MakeVersionPath( MissionName, FileName);
                    newEle.Version          = Mission.ani_version_subtitle;

                    DownloadList.Add( newEle);
                }

                FileName = Path.GetFileName( Mission.desc_file_url );
                if( IsDownloadTarget(MissionName, FileName, Mission.desc_version.ToInt() ) == true )
                {
                    DownloadCount++;

                    DownloadElement newEle  = new DownloadElement();
                    newEle.URL              = Mission.desc_file_url;
                    newEle.FullPath         = MakeMissionVideoPath( MissionName, FileName);
                    newEle.VersionFullPath  = MakeVersionPath( MissionName, FileName);
                    newEle.Version          = Mission.desc_version;

                    DownloadList.Add( newEle);
                }

                FileName = Path.GetFileName( Mission.desc_subtitle_file_url );
                if( IsDownloadTarget(MissionName, FileName, Mission.desc_version_subtitle.ToInt() ) == true )
                {
                    DownloadCount++;

                    DownloadElement newEle  = new DownloadElement();
                    newEle.URL              = Mission.desc_subtitle_file_url;
                    newEle.FullPath         = MakeMissionVideoPath( MissionName, FileName);
                    newEle.VersionFullPath  = MakeVersionPath( MissionName, FileName);
                    newEle.Version          = Mission.desc_version_subtitle;

                    DownloadList.Add( newEle);
                }

                FileName = Path.GetFileName( Mission.ending_file_url );
                if( IsDownloadTarget(MissionName, FileName, Mission.ending_version.ToInt() ) == true )
                {
                    DownloadCount++;

                    DownloadElement newEle  = new DownloadElement();
                    newEle.URL              = Mission.ending_file_url;
                    newEle.FullPath         = MakeMissionVideoPath( MissionName, FileName);
                    newEle.VersionFullPath  = MakeVersionPath( MissionName, FileName);
                    newEle.Version          = Mission.ending_version;

                    DownloadList.Add( newEle);
                }

                FileName = Path.GetFileName( Mission.ending_subtitle_file_url );
                if( IsDownloadTarget(MissionName, FileName, Mission.ending_version_subtitle.ToInt() ) == true )
                {
                    DownloadCount++;

                    DownloadElement newEle  = new DownloadElement();
                    newEle.URL              = Mission.ending_subtitle_file_url;
                    newEle.FullPath         = MakeMissionVideoPath( MissionName, FileName);
                    newEle.VersionFullPath  = MakeVersionPath( MissionName, FileName);
                    newEle.Version          = Mission.ending_version_subtitle;

                    DownloadList.Add( newEle);
                }
            }
        }

        // StartCoroutine runs ProcessDownloadQueue up to its first yield before it returns, so the
        // progress callback receives 0 at once. With an empty queue there is no yield before the
        // end, so OnEndCallback also fires before this method returns.
        StartCoroutine( ProcessDownloadQueue() );
    }

    /// <summary>
    /// Downloads DownloadList one item at a time, waiting for each request before starting the
    /// next. Progress is reported as i + 1 after each success, so it counts queue positions, not
    /// successes: a failure at item 0 followed by a success at item 1 reports 2. Failed items are
    /// logged and skipped, and the end callback fires once after the last item whether or not any
    /// failed.
    /// </summary>
    IEnumerator ProcessDownloadQueue()
    {
        if(OnUpdateDownloadCount_Event != null)
        {
            OnUpdateDownloadCount_Event( 0);
        }

        for ( int i = 0 ; i < DownloadList.Count ; i++ )
        {
            WWW DownloadWWW = new WWW( DownloadList[i].URL);
                     
            // Yielding the WWW suspends the coroutine until the request has finished.
            yield return DownloadWWW;

            if( DownloadWWW.isDone == true && string.IsNullOrEmpty( DownloadWWW.error) == true)
            {
                Debug.Log( "Success Download : " + DownloadWWW.bytes.Length.ToString() 
                    + " " + DownloadList[i].URL );

                // A mission's folder is created on its first successful download.
                if( Directory.Exists( Path.GetDirectoryName( DownloadList[i].FullPath)) == false)
                {
                    Directory.CreateDirectory( Path.GetDirectoryName( DownloadList[i].FullPath) );
                }
                File.WriteAllBytes( DownloadList[i].FullPath, DownloadWWW.bytes );

                // An .mp4 is kept only as FullPath + ".aes", written by FuncLib.EncryptFile, and
                // the plain file is deleted; IsDownloadTarget looks for that ".aes" name.
                if( Path.GetExtension( DownloadList[i].FullPath) == ".mp4")
                {
                    FuncLib.EncryptFile( DownloadList[i].FullPath, DownloadList[i].FullPath + ".aes" );
                    File.Delete( DownloadList[i].FullPath );
                }
                else
                {
                    File.WriteAllBytes( DownloadList[i].FullPath, DownloadWWW.bytes );
                }
            
                // The version file is written last, so if the run stops before this point the
                // stored version stays below the server's or stays absent, and the file is
                // selected again next time.
                File.WriteAllBytes( DownloadList[i].VersionFullPath, Encoding.UTF8.GetBytes( DownloadList[i].Version) );

                if(OnUpdateDownloadCount_Event != null)
                {
                    OnUpdateDownloadCount_Event( i + 1);
                }
            }
            else
            {
                // Nothing is written on failure, so the old file and version remain and the item
                // is selected again on the next run.
                Debug.Log("Faild Download : " + Directory.Exists( Path.GetDirectoryName( DownloadList[i].FullPath)).ToString() );                
            }

            // Releases this request's resources before the next one starts.
            DownloadWWW.Dispose();
        }

        if(OnComplateDownloads_Event != null)
        {
            OnComplateDownloads_Event();
        }

        yield return null;
    }

    //=========================================
    //
    void DownloadURL( string URL, string Path)
    {
        // Downloads synchronously straight to Path and blocks the calling thread; any exception is
        // caught and written to the console instead of propagating.
        WebClient webClient = new WebClient();

        try
        {
            webClient.DownloadFile(URL, Path);
        }
        catch (System.Exception ex )
        {
            System.Console.WriteLine(ex);
            System.Console.ReadLine();
        }
    }
}
