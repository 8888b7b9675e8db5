using System; //Required if using projects like Unity etc.
using System.Collections;            //Required if using any other dot net collections.
using System.Collections.Generic; //Required if using List.
using System.IO; //Required for reading & writing to Files.
using System.Linq; //Required if using Linq. System.Linq
using System.Security.Cryptography; //Required if using Cryptography.
using System.Text; //Required if using Stringbuilders. System.Text
using System.Text.RegularExpressions; //Required If using regular expressions. System.Text.RegularExpressions
using UnityEngine;

/// <summary>
/// Connection lifecycle values, from start-up and connecting through to disconnect.
/// </summary>
public enum ConnectionState
{
    Disconnected,
    Connecting,
    Connected,
    Disconnecting,
    InitializingApplication,
}
