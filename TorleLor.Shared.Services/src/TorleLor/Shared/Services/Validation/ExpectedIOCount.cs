/*
 * Model id and name with the input and output counts a macro of that model should have.
 */
using System;

namespace TorleLor.Shared.Services.Validation;

public record ExpectedIOCount(Guid ModelId, string ModelName, int NumberOfInputs, int NumberOfOutputs);
