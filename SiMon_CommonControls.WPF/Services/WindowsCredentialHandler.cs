/*
 * Part of the common WPF control library, written from what its callers use. Keeps credentials in
 * the Windows credential store of the current user (generic credentials, kept on this machine):
 * the id is the credential's target name, the password its secret.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.Text;
using SiMon_Common.Interfaces.Services;

namespace SiMon_CommonControls.WPF.Services;

/// <summary>
/// Each public method wraps one advapi32 call on generic credentials. The buffers that CredRead and
/// CredEnumerate return are released in finally blocks, so they are freed even when marshaling
/// throws.
/// </summary>
public class WindowsCredentialHandler : ICredentialHandler
{
	private const int CRED_TYPE_GENERIC = 1;
	private const int CRED_PERSIST_LOCAL_MACHINE = 2;

	public bool TryReadCredential(string id, [NotNullWhen(true)] out string? password)
	{
		password = null;
		// A missing id or any other native failure returns false with password left null. No error
		// code is read here.
		if (!CredRead(id, CRED_TYPE_GENERIC, 0, out IntPtr credentialPointer)) return false;

		try
		{
			var credential = Marshal.PtrToStructure<CREDENTIAL>(credentialPointer);
			// The blob holds UTF-16 text as WriteCredential stores it, so half its byte size is
			// the character count: a 10-byte blob gives 5 characters. An empty or absent blob
			// yields an empty string rather than null, so a stored empty password still counts as
			// found.
			password = credential.CredentialBlobSize == 0 || credential.CredentialBlob == IntPtr.Zero
				? string.Empty
				: Marshal.PtrToStringUni(credential.CredentialBlob, credential.CredentialBlobSize / 2);
			return true;
		}
		finally
		{
			// PtrToStructure has already copied the strings into managed ones, so the native
			// buffer can be freed here.
			CredFree(credentialPointer);
		}
	}

	public void WriteCredential(string id, string username, string password)
	{
		byte[] secret = Encoding.Unicode.GetBytes(password ?? string.Empty);
		// At least one byte is allocated, so an empty password still gets a valid pointer while
		// the blob size stays 0.
		IntPtr secretPointer = Marshal.AllocHGlobal(Math.Max(secret.Length, 1));
		try
		{
			Marshal.Copy(secret, 0, secretPointer, secret.Length);
			var credential = new CREDENTIAL
			{
				Type = CRED_TYPE_GENERIC,
				TargetName = id,
				UserName = username,
				CredentialBlob = secretPointer,
				CredentialBlobSize = secret.Length,
				Persist = CRED_PERSIST_LOCAL_MACHINE,
			};

			// SetLastError on the import lets GetLastWin32Error report the code of this failed
			// call.
			if (!CredWrite(ref credential, 0))
				throw new InvalidOperationException($"The credential {id} could not be written (error {Marshal.GetLastWin32Error()})");
		}
		finally
		{
			Marshal.FreeHGlobal(secretPointer);
		}
	}

	public bool DeleteCredential(string id)
	{
		// Returns false when no generic credential with this target exists or the deletion fails,
		// instead of throwing.
		return CredDelete(id, CRED_TYPE_GENERIC, 0);
	}

	/// <summary>
	/// The target names of all credentials of the current user.
	/// </summary>
	public List<string> GetCredentialIDs()
	{
		var ids = new List<string>();
		// A null filter asks for every credential. When the call fails, the empty list is
		// returned.
		if (!CredEnumerate(null, 0, out int count, out IntPtr credentialsPointer)) return ids;

		try
		{
			for (int i = 0; i < count; i++)
			{
				// The result is an array of count pointers, one per CREDENTIAL, read one
				// pointer-width slot at a time.
				IntPtr credentialPointer = Marshal.ReadIntPtr(credentialsPointer, i * IntPtr.Size);
				var credential = Marshal.PtrToStructure<CREDENTIAL>(credentialPointer);
				if (credential.TargetName is not null)
					ids.Add(credential.TargetName);
			}
		}
		finally
		{
			CredFree(credentialsPointer);
		}

		return ids;
	}

	#region Native

	/// <summary>
	/// Field order must match the native layout, since the structure is read from native buffers
	/// and passed to CredWrite. Strings marshal as UTF-16.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
	private struct CREDENTIAL
	{
		public int Flags;
		public int Type;
		public string TargetName;
		public string Comment;
		public System.Runtime.InteropServices.ComTypes.FILETIME LastWritten;
		public int CredentialBlobSize;
		public IntPtr CredentialBlob;
		public int Persist;
		public int AttributeCount;
		public IntPtr Attributes;
		public string TargetAlias;
		public string UserName;
	}

	[DllImport("advapi32.dll", EntryPoint = "CredReadW", CharSet = CharSet.Unicode, SetLastError = true)]
	private static extern bool CredRead(string target, int type, int reservedFlag, out IntPtr credential);

	[DllImport("advapi32.dll", EntryPoint = "CredWriteW", CharSet = CharSet.Unicode, SetLastError = true)]
	private static extern bool CredWrite(ref CREDENTIAL credential, int flags);

	[DllImport("advapi32.dll", EntryPoint = "CredDeleteW", CharSet = CharSet.Unicode, SetLastError = true)]
	private static extern bool CredDelete(string target, int type, int flags);

	[DllImport("advapi32.dll", EntryPoint = "CredEnumerateW", CharSet = CharSet.Unicode, SetLastError = true)]
	private static extern bool CredEnumerate(string? filter, int flags, out int count, out IntPtr credentials);

	/// <summary>
	/// One call frees the whole enumerated array together with its entries.
	/// </summary>
	[DllImport("advapi32.dll")]
	private static extern void CredFree(IntPtr buffer);

	#endregion
}
