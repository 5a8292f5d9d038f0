using SiMon_Common.Models;
using TorleLor.Shared.Enums;

namespace TorleLor.Client.Library.Models;

/// <summary>
/// Represents a <see cref="BackupType"/> container as <see cref="ItemContainer{T}"/>.
/// </summary>
public class BackupTypeContainer(BackupType item, string displayName = "", string description = "")
    : ItemContainer<BackupType>(item, displayName, description);
