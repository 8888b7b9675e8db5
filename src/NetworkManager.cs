/*
 * Singleton that posts forms to server endpoints whose URLs come from a NetworkDataobject, loaded
 * from Resources in Awake under the name given by the build options. Each Request method fills a
 * WWWForm, starts the Post coroutine, and in its callback parses the response text into a table
 * object and passes it on. Account and profile results live in shared fields that every new
 * response parses into again; the other requests build a fresh result per call. Every request
 * reads NetworkRequestData, so Awake must have run first.
 */
using UnityEngine;
using System.Collections;
using System.Net.Sockets;
using System;
using System.Net.NetworkInformation;
using UnityEngine.UI;
using UnityEngine.Networking;
using DG.Tweening;
using NetworkTables;
using System.Collections.Generic;


public class NetworkManager : Singleton<NetworkManager>
{
	private NetworkDataobject NetworkRequestData;

	public string UserID;
	public string UserPassword;

	public Table_Account GetAccountResult { get { return AccountResult; } }
	public Table_Profile GetProfileResult { get { return ProfileResult; } }

	public MissonDownloadController _missionDownloadController;
	/// <summary>
	/// Found in the scene on first use and cached; Unity's null check also treats a destroyed
	/// object as null, so it is then searched for again.
	/// </summary>
	public MissonDownloadController MissionDownloadController
	{
		get
		{
			if (_missionDownloadController == null)
			{
				_missionDownloadController = GameObject.FindObjectOfType<MissonDownloadController>();
			}
			return _missionDownloadController;
		}
	}


	private NetworkTables.Table_Account AccountResult = new NetworkTables.Table_Account();
	private NetworkTables.Table_Profile ProfileResult = new NetworkTables.Table_Profile();

	private void Awake()
	{
		string strObjectName = Singleton<BuildManager>.Instance.opt.networkDataObjectFile;
		NetworkRequestData = Resources.Load(strObjectName) as NetworkDataobject;
	}



	public void SetAccount(string ID, string Password)
	{
		UserID = ID;
		UserPassword = Password;
	}

	public void RequestAccount(string id, string password, Action<NetworkTables.Table_Account> EndCallback)
	{
		var URL = NetworkRequestData._accountInfo.URL;
		WWWForm form = new WWWForm();
		form.AddField("id", id);
		form.AddField("password", password);
		StartCoroutine(Post(URL, form, (string HandlerText) =>
		{
			// The shared AccountResult is parsed in place and handed over, so callers hold the
			// same object that the next account response fills.
			AccountResult.Parse(HandlerText);
			if (EndCallback != null) { EndCallback(AccountResult); }
		}));
	}

	public void RequestGetProfile(int user_uid, Action<NetworkTables.Table_Profile> EndCallback)
	{
		var URL = NetworkRequestData._getUserProfile.Request.URL;
		WWWForm form = new WWWForm();
		form.AddField("user_uid", user_uid);
		StartCoroutine(Post(URL, form, (string HandlerText) =>
		{
			ProfileResult.Parse(HandlerText);
			if (EndCallback != null) { EndCallback(ProfileResult); }
		}));
	}

	public void RequestUpdateProfile(string user_uid, string school, string class_name, string class_size, Action<bool> EndCallback)
	{
		var URL = NetworkRequestData._updateUserProfile.Request.URL;
		WWWForm form = new WWWForm();
		form.AddField("user_uid", user_uid);
		form.AddField("school", school);
		form.AddField("class_name", class_name);
		form.AddField("class_size", class_size);
		StartCoroutine(Post(URL, form, (string HandlerText) =>
		{
			Table_ProfileUpdateResult result = new Table_ProfileUpdateResult();
			result.Parse(HandlerText);
			// The callback receives the parsed error field as it stands.
			if (EndCallback != null) { EndCallback(result.Info.error); }
		}));
	}

	public void RequestInsertLog(string user_uid, UIMenu_Content.MissionProgress Progress,TimeSpan time,Action<Table_PlayLog> EndCallback)
	{
		var URL = NetworkRequestData._playLog.Request.URL;
		WWWForm form = new WWWForm();
		// Step is the progress value plus one, so a progress of 0 is sent as step 1.
		int Step = (int)Progress + 1;
		// Minutes and seconds are not zero-padded and hours count as minutes, so 1h 2m 5s is sent
		// as "62:5".
		string Time = (int)time.TotalMinutes + ":" + time.Seconds;
		form.AddField("user_uid", user_uid);
		form.AddField("step", Step.ToString());
		form.AddField("time", Time);
		StartCoroutine(Post(URL, form, (string HandlerText) =>
		{
			Table_PlayLog result = new Table_PlayLog();
			result.Parse(HandlerText);
			if (EndCallback != null) { EndCallback(result); }
		}));
	}

	public void RequestUpdateLog(string log_uid, UIMenu_Content.MissionProgress Progress,TimeSpan time, Action<Table_PlayLog> EndCallback)
	{
		var URL = NetworkRequestData._playLog.Request.URL;
		WWWForm form = new WWWForm();
		int Step = (int)Progress + 1;
		string Time = (int)time.TotalMinutes + ":" + time.Seconds;
		// Posts to the same URL as RequestInsertLog, with log_uid in place of user_uid.
		form.AddField("log_uid", log_uid);
		form.AddField("step", Step.ToString());
		form.AddField("time", Time);
		StartCoroutine(Post(URL, form, (string HandlerText) =>
		{
			Table_PlayLog result = new Table_PlayLog();
			result.Parse(HandlerText);
			if (EndCallback != null) { EndCallback(result); }
		}));
	}

	public void RequestUpdateMacAddress(int user_uid,Action<bool> EndCallback)
	{
		var URL = NetworkRequestData._updateMacAddress.Request.URL;
		WWWForm form = new WWWForm();
		string Mac = FuncLib.GetMacAddress();
		form.AddField("user_uid", user_uid);
		form.AddField("mac_address", Mac);
		Debug.Log("MacAddress : " + Mac);
		StartCoroutine(Post(URL, form, (string HandlerText) =>
		{
			// The callback gets true whenever the request ends, whatever the response held.
			if (EndCallback != null) { EndCallback(true); }
		}));
	}

	IEnumerator Post(string URL, WWWForm form, Action<string> EndCallback)
    {
        UnityWebRequest webRequest = UnityWebRequest.Post(URL, form);

        yield return webRequest.SendWebRequest();

		Debug.Log(URL);

        if (webRequest.isNetworkError || webRequest.isHttpError)
        {
            Debug.Log(webRequest.error);
            // On failure the error message goes to the same callback a body would, so the callers'
            // parsers receive the error text.
            if (EndCallback != null){ EndCallback(webRequest.error); }
        }
        else
        {
			Debug.Log("Received :" + webRequest.downloadHandler.text);
			if (EndCallback != null) { EndCallback(webRequest.downloadHandler.text); }
        }

        // Disposed only after the callback returns, so the response text stays readable inside it.
        webRequest.Dispose();
    }
}
