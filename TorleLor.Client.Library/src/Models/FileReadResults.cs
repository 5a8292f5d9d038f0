using TorleLor.Shared.DTO;

namespace TorleLor.Client.Library.Models;

/// <summary>
///     Represents file reading results contained within a record.
/// </summary>
/// <param name="FilePath">The path of the read file.</param>
/// <param name="DataItems">The data items that were read.</param>
/// <param name="From">The beginning of the covered time span that was read.</param>
/// <param name="To">The ending of the covered time span that was read.</param>
public record FileReadResults(string FilePath, List<DataItemForCreationDTO> DataItems, DateTime From, DateTime To);
