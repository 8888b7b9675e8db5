using System.Collections.Generic; //Required if using List.
using System.Linq;                            //Required if using Linq. System.Linq
using System.Text;                           //Required if using Stringbuilders. System.Text
using System.Text.RegularExpressions;        //Required If using regular expressions. System.Text.RegularExpressions
using System.Security.Cryptography;            //Required if using Cryptography.
using System.IO;                                //Required for reading & writing to Files.
using System.Collections;                    //Required if using any other dot net collections.
using UnityEngine;

/// <summary>
/// Movement states with fixed numbers, ordered by speed from Idle to Running; keep the numbers if
/// they are stored or sent.
/// </summary>
public enum CharacterState
{
    Idle = 0,
    Walking = 1,
    Trotting = 2,
    Running = 3,
    Jumping = 4,
}
