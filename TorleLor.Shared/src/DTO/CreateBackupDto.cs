/*
 * Backup creation request: any argument left out defaults to an empty name and BackupType.Native.
 */
using TorleLor.Shared.Enums;

namespace TorleLor.Shared.DTO
{
    public record CreateBackupDto(
        string Name = "",
        BackupType BackupType = BackupType.Native
    );
}
