/*
 * Immutable record linking a connection ID to one input ID and one output ID.
 */
using System;
using System.Text.Json.Serialization;

namespace TorleLor.Shared.DTO;
public record ConnectionItemDTO(Guid ID, Guid InputID, Guid OutputID);
