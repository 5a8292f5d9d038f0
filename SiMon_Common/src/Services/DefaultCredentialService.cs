using SiMon_Classes;
using SiMon_Common.Interfaces.Services;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace SiMon_Common.Services
{
    /// <summary>
    /// This class can read and write credentials using a <see cref="ICredentialHandler"/> and migrate the credentials to a new hash if that changes.
    /// </summary>
    public class DefaultCredentialService : ICredentialService
    {
        /// <summary>
        /// Stores all credentials with this format
        /// </summary>
        public const string AppIDFormat = "SiMonEnv//{0}";

        private readonly ICredentialHandler _CredentialHandler;
        /// <summary>
        /// Creates a new instance of this object
        /// </summary>
        /// <param name="credentialHandler">Will write/read credentials from this handler</param>
        public DefaultCredentialService(ICredentialHandler credentialHandler)
        {
            _CredentialHandler = credentialHandler;
        }

        /// <summary>
        /// Writes a credential for the given <see cref="clsUserProfile"/>
        /// </summary>
        /// <param name="profile">The profile the <paramref name="password"/> belongs to</param>
        /// <param name="password">The password that needs to be stored</param>
        public void WriteCredentials(clsUserProfile profile, string password)
        {
            //First write it using the advanced hash
            var advancedHash = profile.GetAdvancedHash();
            // Credentials are kept under two IDs, one per hash, so the same password can be found
            // with either hash.
            var advancedID = string.Format(AppIDFormat, advancedHash);

            //Then using the simple hash
            var simpleHash = profile.GetSimpleHash();
            var simpleID = string.Format(AppIDFormat, simpleHash);

            // The advanced entry is written first; both writes always happen, so the simple entry
            // is kept as well.
            _CredentialHandler.WriteCredential(advancedID, advancedHash, password);
            _CredentialHandler.WriteCredential(simpleID, simpleHash, password);
        }

        /// <summary>
        /// Attempts to read the credentials of a given profile
        /// </summary>
        /// <param name="profile">The profile to find a stored password for</param>
        /// <param name="password">Contains the password if function returns true</param>
        /// <returns><see langword="True"/> when the password could be retrieved, <see langword="false"/> when not</returns>
        public bool TryReadCredentials(clsUserProfile profile, [NotNullWhen(true)] out string? password)
        {
            //Start with the modern, advanced way
            var advancedHash = profile.GetAdvancedHash();
            var advancedID = string.Format(AppIDFormat, advancedHash);
            // The advanced ID wins when both exist, so a stale simple entry is never read while an
            // advanced one is present.
            if (_CredentialHandler.TryReadCredential(advancedID, out password))
            {
                return true;
            }

            //Try simple way
            var simpleHash = profile.GetSimpleHash();
            var simpleID = string.Format(AppIDFormat, simpleHash);
            // Only a hit on the simple ID triggers migration; it rewrites both entries, after
            // which later reads succeed on the advanced ID.
            if (_CredentialHandler.TryReadCredential(simpleID, out password))
            {
                System.Diagnostics.Trace.TraceInformation("Migrating the profile password to the new hash");
                //Migrate stored password over to advanced hash
                WriteCredentials(profile, password);
                return true;
            }
            // Reset so callers never see a leftover value when nothing was found.
            password = null;
            return false;
        }
        /// <summary>
        /// Attempts to read the credentials of a given profile
        /// </summary>
        /// <param name="profile">The profile to find a stored password for</param>
        /// <returns>The password if one was found and stored</returns>
        public string ReadCredentials(clsUserProfile profile)
        {
            // Returns null when no credential is stored for either hash.
            TryReadCredentials(profile, out var password);
            return password;
        }

        /// <summary>
        /// Removes any credential stored for the provided profile
        /// </summary>
        /// <param name="profile">The profile to remove the stored credentials for</param>
        public void RemoveStoredCredentials(clsUserProfile profile)
        {
            //Remove the advanced hash credentials
            var advancedHash = profile.GetAdvancedHash();
            var advancedID = string.Format(AppIDFormat, advancedHash);

            //Remove the simple credentials
            var simpleHash = profile.GetSimpleHash();
            var simpleID = string.Format(AppIDFormat, simpleHash);

            // Both IDs are deleted without checking whether they exist; the handler's return
            // values are ignored.
            _CredentialHandler.DeleteCredential(advancedID);
            _CredentialHandler.DeleteCredential(simpleID);
        }

        /// <summary>
        /// Removes all previously stored SiMon Credentials
        /// </summary>
        public void RemoveStoredCredentials()
        {
            var allCredentials = _CredentialHandler.GetCredentialIDs();
            // Matches the prefix of AppIDFormat, so only entries written by this service are
            // removed; the list is copied before deleting.
            var simonCredentials = allCredentials.Where(name => name.StartsWith("SiMonEnv//")).ToList();
            foreach (var credentialName in simonCredentials)
            {
                _CredentialHandler.DeleteCredential(credentialName);
                System.Diagnostics.Debug.WriteLine("Removed credential " + credentialName);
            }
        }
    }
}
