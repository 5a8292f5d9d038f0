/*
 * Holds the input and output IOData lists together in one record.
 */
namespace TorleLor.Shared.DTO;

public record IODisplayData(List<IOData> Inputs, List<IOData> Outputs);
