// Plain stand-in for the Unity engine's TouchScreenKeyboard: there is no on-screen keyboard; one opened
// keeps the text it was opened with and is never done.
namespace UnityEngine
{
    public enum TouchScreenKeyboardType { Default = 0 }

    public sealed class TouchScreenKeyboard
    {
        TouchScreenKeyboard(string text) { this.text = text; active = true; }

        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType) { return new TouchScreenKeyboard(text); }

        public string text { get; set; }
        public bool active { get; set; }
        public bool done { get { return false; } }
    }
}
