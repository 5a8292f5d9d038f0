/*
 * Declares API calls that create a named backup, either with an explicit BackupType or through two
 * dedicated variants.
 */
using TorleLor.Shared.Enums;
using TorleLor.Shared.Results;

namespace TorleLor.Contracts.Clients.Api;

public interface IBackupApiService : IApiMessageService
{
	Task<RequestApiResult> CreateBackup(string backupName, BackupType type);

	Task<RequestApiResult> CreateNativeBackup(string backupName);

	Task<RequestApiResult> CreateReducedBackup(string backupName);
}
