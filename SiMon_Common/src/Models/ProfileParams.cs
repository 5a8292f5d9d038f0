/*
 * Immutable bundle of login name, host identifier, profile type and port, set once in the
 * constructor; no value is validated, so any int is accepted as port.
 */
using SiMon_Classes;

namespace SiMon_Common.Models
{
    public class ProfileParams
    {
        public string LoginName { get; }
        public string HostIdentifier { get; }
        public UserProfileType ProfileType { get; }
        public int Port { get; }

        public ProfileParams(string loginName, string hostIdentifier, UserProfileType profileType, int port)
        {
            LoginName = loginName;
            HostIdentifier = hostIdentifier;
            ProfileType = profileType;
            Port = port;
        }
    }
}
