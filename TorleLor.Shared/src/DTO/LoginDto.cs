namespace TorleLor.Shared.DTO;

/// <summary>
/// Body of a client login at the gateway's "auth" controller.
/// </summary>
public record LoginDto(string UserName, string Password);
