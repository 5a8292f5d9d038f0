/*
 * Contract for the sign-in lifecycle: issuing and refreshing token pairs, and signing out one
 * session, one user, or everyone.
 */
using TorleLor.Shared.DTO;
using System;
using System.Threading.Tasks;

namespace Shared.Contracts
{
    public interface IAuthenticationService
    {
        Task<JwtTokenDto> RefreshToken(JwtTokenDto token);
        Task<JwtTokenDto> SignIn(UserSignInDto userSignIn);
        Task SignOut(UserSignOutDto userSignOut);
        Task SignOut(Guid userId);
        Task SignOutAll();
    }
}
