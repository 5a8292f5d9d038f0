using Microsoft.AspNetCore.Identity;
using System;
using System.Linq;

namespace TorleLor.Shared.Entities
{
    /// <summary>
    /// Represents an API user, inheriting from IdentityUser.
    /// </summary>
    /// <remarks>
    /// This class extends the base IdentityUser class to include additional properties
    /// specific to API users, such as creation date, refresh token, and expiry date.
    /// </remarks>
    public class ApiUser : IdentityUser
    {
        /// <summary>
        /// Gets or sets the creation date of the API user.
        /// </summary>
        /// <remarks>
        /// This property is used to store the timestamp when the API user was created.
        /// </remarks>
        public DateTime Created { get; set; }

        /// <summary>
        /// Gets or sets the refresh token for the API user.
        /// </summary>
        /// <remarks>
        /// The refresh token is used to obtain a new access token after the current one has expired.
        /// </remarks>
        public string? RefreshToken { get; set; }

        /// <summary>
        /// Gets or sets the expiry date of the refresh token.
        /// </summary>
        public DateTime RefreshTokenExpiry { get; set; }
    }
}
