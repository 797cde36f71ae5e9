// Plain stand-in for the Unity engine's SystemLanguage (the languages the game names).
namespace UnityEngine
{
    public enum SystemLanguage { English = 10, French = 14, German = 15, Italian = 21, Spanish = 34 }
}
