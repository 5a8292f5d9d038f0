/*
 * Mutable holder for an access token, a refresh token and their expiration time.
 */
using System;

namespace TorleLor.Shared.DTO;
public class JwtTokenDto
{
    public string AccessToken { get; set; }
    public string RefreshToken { get; set; }
    public DateTime Expiration { get; set; }
}
