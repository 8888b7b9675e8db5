using System;
using System.Collections.Generic; //Required if using List.
using System.Linq;                            //Required if using Linq. System.Linq
using System.Text;                           //Required if using Stringbuilders. System.Text
using System.Text.RegularExpressions;        //Required If using regular expressions. System.Text.RegularExpressions
using System.Security.Cryptography;            //Required if using Cryptography.
using System.IO;                                //Required for reading & writing to Files.
using System.Collections;                    //Required if using any other dot net collections.
using UnityEngine;

/// <summary>
/// Saved login data; the password is held as a plain string field.
/// </summary>
[System.Serializable]
public struct AccountSaveData
{
    public string ID;
    public string Password;
}
