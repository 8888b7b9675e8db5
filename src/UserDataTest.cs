/*
 * A user record with ISerializable support: GetObjectData writes three named values, and the
 * matching constructor reads them back.
 */
using System;
using System.Runtime.Serialization;
using UnityEngine;

[Serializable]
public class UserDataTest : ISerializable
{
    private string m_UserGuid = "";
    private string m_UserDescription = "";
    private int m_UserPoints;

    public string userGuid { get { return m_UserGuid; } set { m_UserGuid = value; } }
    public string userDescription { get { return m_UserDescription; } set { m_UserDescription = value; } }
    public int userPoints { get { return m_UserPoints; } set { m_UserPoints = value; } }

    /// <summary>
    /// Sets the three fields directly, with no checks.
    /// </summary>
    public UserDataTest(string _UserGuid, string _UserDescription, int _UserPoints)
    {
        m_UserGuid = _UserGuid;
        m_UserDescription = _UserDescription;
        m_UserPoints = _UserPoints;
    }

    /// <summary>
    /// The formatter calls this constructor during deserialization. The key names must match those
    /// in GetObjectData, or reading fails; renaming a key breaks data written with the old name.
    /// </summary>
    public UserDataTest
          (SerializationInfo info, StreamingContext ctxt)
    {
        //Get the values from info and assign them to the appropriate properties
        m_UserGuid = (String)info.GetValue("userGuid", typeof(String));
        m_UserDescription = (String)info.GetValue("userDescription", typeof(String));
        m_UserPoints = (int)info.GetValue("userPoints", typeof(int));
    }

    // Populate the SerializationInfo with data 
    // needed to serialize the target object.
    public void GetObjectData
              (SerializationInfo info, StreamingContext ctxt)
    {
        info.AddValue("userGuid", userGuid);
        info.AddValue("userDescription", userDescription);
        info.AddValue("userPoints", userPoints);
    }
}
