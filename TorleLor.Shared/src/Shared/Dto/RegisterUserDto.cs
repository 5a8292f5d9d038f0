/*
 * Immutable registration input holding a username, email and password.
 */
namespace Shared.Dto;

public record RegisterUserDto(string Username, string Email, string Password);
