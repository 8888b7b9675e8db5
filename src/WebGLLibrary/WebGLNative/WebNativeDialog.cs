/*
 * Native dialog helpers for WebGL. As shown, each returns a fixed result: the prompt returns the
 * default value, the overlay is never active or cancelled, its value is an empty string, and
 * setting it up does nothing.
 */
using UnityEngine;
using UnityEngine.UI;

namespace WebGLLibrary.WebGLNative
{
    public class WebNativeDialog
    {
        public static string OpenNativeStringDialog(string title, string defaultValue)
        {
            return defaultValue;
        }
        public static void SetUpOverlayDialog(string title, string defaultValue, string okBtnText, string cancelBtnText)
        {
        }

        public static bool IsOverlayDialogActive()
        {
            return false;
        }

        public static bool IsOverlayDialogCanceled()
        {
            return false;
        }

        public static string GetOverlayDialogValue()
        {
            return "";
        }
    }
}
