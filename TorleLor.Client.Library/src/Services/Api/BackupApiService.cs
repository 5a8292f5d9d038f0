/*
 * Asks the server to create a backup by posting a CreateBackupDto, holding a name and a
 * BackupType, to the backup controller's create action. The native and reduced variants only fix
 * the type and forward to CreateBackup. CreateBackup serializes the DTO, sends it and converts the
 * reply through RequestResult.
 */
using System.Net.Http.Json;
using System.Threading.Tasks;
using SiMon_Common.Extensions;
using SiMon_Common.ReturnValues;
using TorleLor.Client.Library.Extensions;
using TorleLor.Client.Library.Models;
using TorleLor.Contracts.Clients.Api;
using TorleLor.Shared.DTO;
using TorleLor.Shared.Enums;
using TorleLor.Shared.Results;

namespace TorleLor.Client.Library.Services.Api;

public class BackupApiService: ApiMessageService, IBackupApiService {
    public BackupApiService(HttpClient client, ClientUserInfo userInfo) : base(client, userInfo) { }
    
    public async Task<RequestApiResult> CreateNativeBackup(string backupName) {
        return await CreateBackup(backupName, BackupType.Native);
    }

    public async Task<RequestApiResult> CreateReducedBackup(string backupName) {
        return await CreateBackup(backupName, BackupType.Reduced);
    }
    
    public async Task<RequestApiResult> CreateBackup(string backupName, BackupType type) {
        var dto = new CreateBackupDto(backupName, type);
        var content = JsonContent.Create(dto, options: SerializerOptions);

        var message = ApiRoute
            .ToController.For.Backup
            .UsingAction(BackupAction.Create)
            .BuildMessage(content);

        try {
            // No status check precedes RequestResult here, so it receives failed responses too.
            // Exceptions from sending or from RequestResult become the 'Failed to read response'
            // error.
            var response = await SendMessage(message, true);
            return RequestResult(response);
        } catch (Exception ex) {
            return ex.AsError("Failed to read response");
        }
    }
}
