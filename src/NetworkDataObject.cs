/*
 * Asset describing web requests. Each entry holds a URL plus string and integer parameters, nested
 * in serializable structs that Unity stores with the asset.
 */
using UnityEngine;


[System.Serializable]
public class NetworkDataobject : ScriptableObject
{
    /// <summary>
    /// Login endpoint: a URL and AccountFields holding id and password strings, rather than a
    /// RequestInfo like the other entries.
    /// </summary>
    public AccountInfo _accountInfo;

    public GetUserList _getUserList;

    public PlayLog _playLog;

    public CheckUserProfileInput _getUserProfile;

    public UpdateUserProfile _updateUserProfile;

    public UpdateUserMacAddress _updateMacAddress;

    static NetworkDataobject defaultAsset;


    [System.Serializable]
    public struct AccountFields 
    {
        public string id;
        public string password;
    };

    [System.Serializable]
    public struct AccountInfo 
    {
        public string URL;
        public AccountFields Fields;
    };

    [System.Serializable]
    public struct CheckUserProfileInput
    {
        public RequestInfo Request;
    };

    [System.Serializable]
    public struct GetUserList
    {
        public RequestInfo Request;
    };

    [System.Serializable]
    public struct ParameterNumber
    {
        public string Field;
        public int Value;
    };

    [System.Serializable]
    public struct ParameterString 
    {
        public string Field;
        public string Value;
    };

    [System.Serializable]
    public struct PlayLog
    {
        public RequestInfo Request;
    };

    /// <summary>
    /// Shared request shape. Each element of ParameterStrings and ParameterNumbers pairs a Field
    /// string with a Value of its type. Either array may be empty.
    /// </summary>
    [System.Serializable]
    public struct RequestInfo
    {
        public string URL;
        public ParameterString[] ParameterStrings;
        public ParameterNumber[] ParameterNumbers;
    };

    [System.Serializable]
    public struct UpdateUserMacAddress
    {
        public RequestInfo Request;
    };

    [System.Serializable]
    public struct UpdateUserProfile 
    {
        public RequestInfo Request;
    };
}
