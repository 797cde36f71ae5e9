// Plain stand-in for the Unity engine's Social API: no social platform is signed in; the local user has
// no name.
namespace UnityEngine.SocialPlatforms
{
    public interface IUserProfile
    {
        string userName { get; }
    }

    public interface ILocalUser : IUserProfile { }
}

namespace UnityEngine
{
    public sealed class Social
    {
        sealed class LocalUser : SocialPlatforms.ILocalUser
        {
            public string userName { get { return ""; } }
        }

        static readonly SocialPlatforms.ILocalUser m_LocalUser = new LocalUser();

        public static SocialPlatforms.ILocalUser localUser { get { return m_LocalUser; } }
    }
}
