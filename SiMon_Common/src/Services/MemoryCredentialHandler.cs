/*
 * Stores nothing. Writes are dropped, reads find no password, deletes report false, and the ID
 * list is empty.
 */
using SiMon_Common.Interfaces.Services;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace SiMon_Common.Services
{
    /// <summary>
    /// A <see cref="ICredentialHandler"/> implementation that always refuses to read or write.
    /// </summary>
    public class MemoryCredentialHandler : ICredentialHandler
    {
        public bool DeleteCredential(string id)
        {
            return false;
        }

        public List<string> GetCredentialIDs()
        {
            // A new list is returned on each call.
            return new List<string>();
        }

        public bool TryReadCredential(string id, [NotNullWhen(true)] out string? password)
        {
            // The out value must be assigned. Null with false matches NotNullWhen(true).
            password = null;
            return false;
        }

        public void WriteCredential(string id, string username, string password)
        {
        }
    }
}
