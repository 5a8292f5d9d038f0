/*
 * Checks the cached content of an editor page for structural consistency and collects each problem
 * as a ValidationFailure. Validate indexes the cache's macros, data configurations and IOs by ID.
 * It then runs the data configuration, connection and IO parent checks, plus the function check
 * when an expected-count table was given, in that order. Every check reports through SetFailure,
 * which clears Success, traces a warning and appends to FailureReasons, so that list and Success
 * are state shared by all checks. Settings.SkipOnFirstValidationIssue makes Validate and most of
 * the loops stop at the first failure.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using TorleLor.Contracts.Validation;
using TorleLor.Shared.Validation;

namespace TorleLor.Shared.Services.Validation
{
    public class EditorPageDtoValidator : IValidator<DTO.EditorPageDto>
    {
        /// <summary>
        /// Grows with each SetFailure call and is never cleared, so calling Validate again on the
        /// same instance appends to the earlier failures.
        /// </summary>
        public List<ValidationFailure> FailureReasons { get; private set; } = new();
        /// <summary>
        /// Maps a macro's ModelID to the counts it should have; the single-argument constructor
        /// leaves it empty, and it is then not consulted.
        /// </summary>
        public Dictionary<Guid, ExpectedIOCount> ExpectedFunctionIOCount { get; } = new();
        public ValidationSettings Settings { get; } = ValidationSettings.Default;

        /// <summary>
        /// Turns on the function IO check; each macro's ModelID must then appear in the given
        /// dictionary, or a failure is recorded.
        /// </summary>
        public EditorPageDtoValidator(DTO.EditorPageDto item, Dictionary<Guid, ExpectedIOCount> expectedFunctionIOCount)
        {
            this.ValidationItem = item;
            this.ExpectedFunctionIOCount = expectedFunctionIOCount;
            ChecksForFunctionIOCount = true;
        }

        public EditorPageDtoValidator(DTO.EditorPageDto item)
        {
            this.ValidationItem = item;
            ChecksForFunctionIOCount = false;
        }

        public string Identifier => "Editor page content";
        public DTO.EditorPageDto ValidationItem { get; }
        public bool ChecksForFunctionIOCount { get; private set; }
        public bool Validated { get; private set; }
        /// <summary>
        /// Starts false and is set true only at the end of Validate when every check that ran
        /// passed; SetFailure resets it to false.
        /// </summary>
        public bool Success { get; private set; }

        /// <summary>
        /// Returns Success; Validated becomes true even when an exception escapes, for example from
        /// ToDictionary.
        /// </summary>
        public bool Validate()
        {
            var item = ValidationItem;

            try
            {
                // validate cache
                var cache = item.EditorItemCache;
                if (cache is null)
                    return SetFailure("Cache was null");

                var dkData = cache.DataKonfigData;
                var macroData = cache.MacroData;
                var connectionData = cache.ConnectionData;
                var ioData = cache.IOData;

                // ToDictionary throws ArgumentException on a repeated ID, so two macros, data
                // configurations or IOs sharing an ID abort Validate with an exception rather than
                // a recorded failure.
                var macroDict = macroData.ToDictionary(x => x.ID);
                var dkDict = dkData.ToDictionary(x => x.ID);
                var ioDict = ioData.ToDictionary(x => x.ID);

                var success = true;

                // This first check uses &= and so always runs; since success starts as true, this
                // equals a plain assignment.
                success &= EveryDatakonfigHas2IOs(dkData, ioDict);
                if (!success && Settings.SkipOnFirstValidationIssue)
                    return false;

                // With &&, a later check runs only while all earlier ones passed, so the remaining
                // checks are skipped after the first failing one even when
                // SkipOnFirstValidationIssue is false.
                success = success && EveryConnectionHas2IOs(connectionData, ioDict);
                if (!success && Settings.SkipOnFirstValidationIssue)
                    return false;

                success = success && EveryIOHasParent(macroDict, dkDict, ioDict);
                if (!success && Settings.SkipOnFirstValidationIssue)
                    return false;

                if (ChecksForFunctionIOCount)
                {
                    success = success && EveryFunctionHasExpectedIOs(macroData);
                    if (!success && Settings.SkipOnFirstValidationIssue)
                        return false;
                }

                // Reached only without an early return; each early return happens after SetFailure
                // has already cleared Success.
                Success = success;
            }
            finally
            {
                Validated = true;
            }

            Validated = true;
            return Success;
        }

        private bool EveryConnectionHas2IOs(List<DTO.ConnectionItemDTO> connections, Dictionary<Guid, DTO.IOItemDTO> ioDictionary)
        {
            var success = true;
            foreach (var item in connections)
            {
                var valid = EveryConnectionHas2IOs(item, ioDictionary);
                success &= valid;
                if (!valid && Settings.SkipOnFirstValidationIssue)
                    return false;
            }
            return success;
        }

        /// <summary>
        /// Checks only that both ends are set, resolve in the IO dictionary and have a non-empty
        /// parent id; whether that parent exists is left to EveryIOHasParent. Returns at the first
        /// problem, so one connection yields at most one failure.
        /// </summary>
        private bool EveryConnectionHas2IOs(DTO.ConnectionItemDTO connection, Dictionary<Guid, DTO.IOItemDTO> ioDictionary)
        {
            var inputId = connection.InputID;
            var outputId = connection.OutputID;

            if (inputId == Guid.Empty)
                return SetFailure($"{Readable(connection)}: input id was default value", connection);
            if (outputId == Guid.Empty)
                return SetFailure($"{Readable(connection)}: output id was default value", connection);

            if (!ioDictionary.TryGetValue(inputId, out var input))
                return SetFailure($"{Readable(connection)}: input has no entry in io collection. key = {inputId}", connection);

            if (!ioDictionary.TryGetValue(outputId, out var output))
                return SetFailure($"{Readable(connection)}: output has no entry in io collection. key = {outputId}", connection);

            var inputParentId = input.ParentID;
            var outputParentId = output.ParentID;

            if (inputParentId == Guid.Empty)
                return SetFailure($"{Readable(connection)}: input.parent id was default value", connection);
            if (outputParentId == Guid.Empty)
                return SetFailure($"{Readable(connection)}: output.parent id was default value", connection);

            return true;
        }

        private bool EveryFunctionHasExpectedIOs(List<DTO.MacroItemDTO> macros)
        {
            var expectedIOs = ExpectedFunctionIOCount;
            var success = true;
            foreach (var macro in macros)
            {
                var okay = EveryFunctionHasAtLeastExpectedIOs(macro, expectedIOs);
                success &= okay;
                if (!okay && Settings.SkipOnFirstValidationIssue)
                    return false;
            }

            return success;
        }

        /// <summary>
        /// Checks presence, not exact numbers: with NumberOfInputs 3, one actual input passes while
        /// zero fails, and an expected count of 0 never fails. A ModelID missing from the table is
        /// itself a failure.
        /// </summary>
        private bool EveryFunctionHasAtLeastExpectedIOs(DTO.MacroItemDTO macro, Dictionary<Guid, ExpectedIOCount> expectedCountsByModelId)
        {
            var modelId = macro.ModelID;

            var actualInputs = macro.Inputs.Count;
            var actualOutputs = macro.Outputs.Count;

            if (!expectedCountsByModelId.TryGetValue(modelId, out var expected))
                return SetFailure($"Did not find model id in expected counts for model with id {modelId}");

            // Positional deconstruction of ExpectedIOCount; the model id is discarded because
            // modelId already holds it.
            var (_, modelName, expectedInputs, expectedOutputs) = expected;
            if (expectedInputs > 0 && actualInputs == 0)
                return SetFailure($"Expected model {modelName} {modelId} to have inputs, but did not find any");

            if (expectedOutputs > 0 && actualOutputs == 0)
                return SetFailure($"Expected model {modelName} {modelId} to have outputs, but did not find any");

            return true;
        }

        private bool EveryDatakonfigHas2IOs(List<DTO.DataKonfigItemDTO> dks, Dictionary<Guid, DTO.IOItemDTO> ioDictionary)
        {
            var success = true;
            foreach (var item in dks)
            {
                var valid = EveryDatakonfigHas2IOs(item, ioDictionary);
                success &= valid;
                if (!valid && Settings.SkipOnFirstValidationIssue)
                    return false;
            }

            return success;
        }

        /// <summary>
        /// Requires exactly one input entry and one output entry. Their keys are IO ids that must
        /// resolve in ioDictionary, and those IOs must name this data configuration as parent.
        /// Example: an input IO whose ParentID is a macro's ID fails here, although
        /// EveryIOHasParent accepts it.
        /// </summary>
        private bool EveryDatakonfigHas2IOs(DTO.DataKonfigItemDTO dk, Dictionary<Guid, DTO.IOItemDTO> ioDictionary)
        {
            var dkId = dk.ID;
            var inputsDictionary = dk.Inputs;
            var outputsDictionary = dk.Outputs;

            if (inputsDictionary.Count != 1) return SetFailure($"{Readable(dk)}: has {inputsDictionary.Count} inputs (required: 1)", dk);
            if (outputsDictionary.Count != 1) return SetFailure($"{Readable(dk)}: has {outputsDictionary.Count} outputs (required: 1)", dk);

            var inputId = inputsDictionary.First().Key;
            var outputId = outputsDictionary.First().Key;

            if (inputId == Guid.Empty)
                return SetFailure(Readable(dk) + ": input id was empty", dk);
            if (outputId == Guid.Empty)
                return SetFailure(Readable(dk) + ": output id was empty", dk);

            // Prevents crashes due to null reference exceptions
            if (!ioDictionary.TryGetValue(inputId, out var input))
                return SetFailure($"{Readable(dk)}: input has no entry in io collection. key = {inputId}", dk);

            if (!ioDictionary.TryGetValue(outputId, out var output))
                return SetFailure($"{Readable(dk)}: output has no entry in io collection. key = {outputId}", dk);

            var inputParentId = input.ParentID;
            var outputParentId = output.ParentID;

            if (inputParentId == Guid.Empty)
                return SetFailure(Readable(dk) + ": input.parent id was empty", dk, input);
            if (outputParentId == Guid.Empty)
                return SetFailure(Readable(dk) + ": output.parent id was empty", dk, output);

            // Both parent mismatches are recorded before the result is returned.
            if (inputParentId != dkId) SetFailure($"Expected parent id of input to be dk ({dkId}), but was: {inputParentId}", dk, input);
            if (outputParentId != dkId) SetFailure($"Expected parent id of output to be dk ({dkId}), but was: {outputParentId}", dk, output);

            return inputParentId == dkId && outputParentId == dkId;
        }

        /// <summary>
        /// Unlike the other loops, this one ignores SkipOnFirstValidationIssue and reports every IO
        /// whose ParentID is empty or matches neither a macro nor a data configuration.
        /// </summary>
        private bool EveryIOHasParent(
            Dictionary<Guid, DTO.MacroItemDTO> macroData,
            Dictionary<Guid, DTO.DataKonfigItemDTO> dkData,
            Dictionary<Guid, DTO.IOItemDTO> ioData)
        {
            var success = true;
            foreach (var (id, io) in ioData)
            {
                var parentId = io.ParentID;
                if (parentId == Guid.Empty)
                {
                    SetFailure($"IO with id '{id}' has invalid parent id");
                    success = false;
                    continue;
                }

                if (macroData.TryGetValue(parentId, out _))
                    continue;

                if (dkData.TryGetValue(parentId, out _))
                    continue;

                SetFailure($"Found io without parent: {id}, parent id: {parentId}");
                success = false;
            }

            return success;
        }

        /// <summary>
        /// Labels used in failure messages, e.g. "Datakonfig 'Name' (id)" or "Connection (id)".
        /// </summary>
        private static string Readable(DTO.DataKonfigItemDTO dk) => $"Datakonfig '{dk.DataKonfigSName}' ({dk.ID})";
        private static string Readable(DTO.ConnectionItemDTO connection) => $"Connection ({connection.ID})";


        /// <summary>
        /// Always returns false so that checks can write return SetFailure(...); relevantObjects
        /// are kept with the failure so the log can print them.
        /// </summary>
        private bool SetFailure(string reason, params object[] relevantObjects)
        {
            Success = false;
            Trace.TraceWarning("Validation issue: " + reason);

            var failure = new ValidationFailure(reason, relevantObjects);
            FailureReasons.Add(failure);
            return false;
        }
    }
}
