/*
 * An InputField subclass that adds settings for a text dialog: a title, OK and Cancel labels, and
 * a dialog type that defaults to OverlayHtml.
 */
using WebGLLibrary.WebGLNative;

namespace UnityEngine.UI
{
    public class WebGLNativeInputField : InputField
    {
        public enum EDialogType { PromptPopup, OverlayHtml }

        public string m_DialogTitle = "Input Text";
        public string m_DialogOkBtn = "OK";
        public string m_DialogCancelBtn = "Cancel";
        public EDialogType m_DialogType = EDialogType.OverlayHtml;
    }
}
