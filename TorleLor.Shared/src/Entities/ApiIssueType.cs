using TorleLor.Shared.Constants;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using static TorleLor.Shared.Constants.DefaultConstants;

namespace TorleLor.Shared.Entities
{
    /// <summary>
    /// Represents the type of an API issue, including its identification, resolution behavior, and solving hints.
    /// </summary>
    public class ApiIssueType
    {

        /// <summary>
        /// Gets or sets the unique identifier of the API issue type.
        /// </summary>
        /// <remarks>
        /// This ID is used to distinguish between different types of API issues and to determine their resolution behavior.
        /// </remarks>
        public Guid ApiIssueTypeId { get; set; }

        /// <summary>
        /// Gets or sets the name of the issue type.
        /// </summary>
        /// <remarks>
        /// This property is used to identify the type of issue that this object represents.
        /// </remarks>
        [Required]
        [MaxLength(CharLengths.IssueNameMaxLength)]
        public string IssueName { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets a value indicating whether the issue is automatically resolved upon success.
        /// </summary>
        /// <remarks>
        /// This property is used to determine whether an issue should be automatically marked as resolved
        /// when a successful operation is completed, such as a successful API call.
        /// </remarks>
        public bool ResolvesAutomaticallyOnSuccess { get; set; }

        /// <summary>
        /// Gets or sets the description of the issue.
        /// </summary>
        /// <remarks>
        /// This property contains a detailed explanation of the issue type,
        /// including its purpose and any relevant information.
        /// </remarks>
        [Required]
        [MaxLength(CharLengths.IssueDescriptionMaxLength)]
        public string IssueDescription { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the hint for solving the issue.
        /// </summary>
        /// <remarks>
        /// This property can be used to store additional information or instructions on how to resolve the issue.
        /// </remarks>
        [MaxLength(CharLengths.IssueHintMaxLength)]
        public string SolvingHint { get; set; } = string.Empty;

        /// <summary>
        /// Navigation to the issues of this type; null when the issues were not loaded or not set,
        /// so callers must check before enumerating.
        /// </summary>
        public virtual ICollection<ApiIssue>? Issues { get; set; }
    }
}
