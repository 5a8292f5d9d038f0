/*
 * Two layers of password storage. ICredentialService keeps a password per user profile.
 * ICredentialHandler keeps a username and password under a string id and can list and delete
 * entries by id.
 */
using SiMon_Classes;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;


namespace SiMon_Common.Interfaces.Services;


public interface ICredentialService
{
	void WriteCredentials(clsUserProfile profile, string password);
	/// <summary>
	/// Returns false when no password can be read; the out password is non-null only when it
	/// returns true.
	/// </summary>
	bool TryReadCredentials(clsUserProfile profile, [NotNullWhen(true)] out string password);
	string ReadCredentials(clsUserProfile profile);
	void RemoveStoredCredentials(clsUserProfile profile);
	void RemoveStoredCredentials();
}


public interface ICredentialHandler
{
	bool TryReadCredential(string id, [NotNullWhen(true)] out string password);
	void WriteCredential(string id, string username, string password);
	bool DeleteCredential(string id);
	List<string> GetCredentialIDs();
}
