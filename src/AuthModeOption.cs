using System.Collections.Generic; //Required if using List.
using System.Linq;                            //Required if using Linq. System.Linq
using System.Text;                           //Required if using Stringbuilders. System.Text
using System.Text.RegularExpressions;        //Required If using regular expressions. System.Text.RegularExpressions
using System.Security.Cryptography;            //Required if using Cryptography.
using System.IO;                                //Required for reading & writing to Files.
using System.Collections;                    //Required if using any other dot net collections.
using UnityEngine;


/// <summary>
/// Authentication modes; the code shown here gives no rule for choosing one.
/// </summary>
public enum AuthModeOption
{
    Auth,
    AuthOnce,
    AuthOnceWss,
}
