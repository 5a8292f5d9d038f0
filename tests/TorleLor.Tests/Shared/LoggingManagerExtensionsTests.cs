/*
 * These tests check how the error-logging extensions on ILoggingManager pick an overload. They
 * hand in a DispatchProxy that records each call's parameter-type signature and arguments instead
 * of logging. An error with an exception goes to the format overload with the exception as its
 * argument. One without an exception goes to the message-only overload, and one without a message
 * writes nothing.
 */
using System.Reflection;
using OneOf.Types;
using SiMon_Common.ReturnValues;
using TorleLor.Contracts;
using TorleLor.Contracts.Extensions;

namespace TorleLor.Tests.Shared;

/// <summary>Records each call on the logging contract: the overload's parameter types and the arguments.</summary>
public class CallRecorder : DispatchProxy
{
    public List<(string Signature, object?[] Args)> Calls { get; } = [];

    protected override object? Invoke(MethodInfo? method, object?[]? args)
    {
        // The signature joins the short type names of the parameters, e.g.
        // "LogError(String,Object[])", so tests can tell overloads apart.
        Calls.Add(($"{method!.Name}({string.Join(",", method.GetParameters().Select(p => p.ParameterType.Name))})", args!));
        return null;
    }
}

public class LoggingManagerExtensionsTests
{
    private static (ILoggingManager Logger, CallRecorder Calls) Create()
    {
        var logger = DispatchProxy.Create<ILoggingManager, CallRecorder>();
        // The proxy instance is itself a CallRecorder, so the cast via object reaches its recorded
        // calls.
        return (logger, (CallRecorder)(object)logger);
    }

    [Fact]
    public void ErrorResult_IsLoggedWithItsException()
    {
        var (logger, recorder) = Create();
        var exception = new InvalidOperationException("inner");

        logger.LogError(exception.AsError("Failed to read response"));

        var call = Assert.Single(recorder.Calls);
        Assert.Equal("LogError(String,Object[])", call.Signature);
        Assert.Equal("Failed to read response, exception: {0}", call.Args[0]);
        Assert.Same(exception, Assert.Single((object[])call.Args[1]!));
    }

    [Fact]
    public void ErrorWithoutException_LogsMessage_AndWithoutMessage_LogsNothing()
    {
        var (logger, recorder) = Create();

        logger.LogError("Not found".AsError());
        // A null message with an exception still gives no call, as the single recorded call below
        // shows.
        logger.LogError(new Error<ErrorData>(new ErrorData(null!, new Exception())));

        var call = Assert.Single(recorder.Calls);
        Assert.Equal("LogError(String)", call.Signature);
        Assert.Equal("Not found", call.Args[0]);
    }
}
