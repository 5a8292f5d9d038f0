/*
 * Tests how a JsonElement is turned into a typed value. RetrieveValueBasedOnType picks a
 * conversion from the target type: a bool also accepts a number, where non-zero means true, and a
 * JSON null, an array, an unsupported type, a null type or a string asked as bool all give null. A
 * value of the wrong kind for int, double or DateTime throws instead.
 */
using System.Text.Json;
using TorleLor.Client.Library.Utility;

namespace TorleLor.Tests.ClientCore;

public class JsonElementConverterTests
{
    /// <summary>
    /// Parses a JSON text into a standalone JsonElement for the converter.
    /// </summary>
    private static JsonElement Json(string json) => JsonSerializer.Deserialize<JsonElement>(json);

    [Theory]
    [InlineData("true", typeof(bool), true)]          // literal
    [InlineData("0", typeof(bool), false)]            // integer: zero is false
    [InlineData("0.5", typeof(bool), true)]           // fraction: any non-zero double is true
    [InlineData("42", typeof(int), 42)]
    [InlineData("1.25", typeof(double), 1.25)]
    [InlineData("\"abc\"", typeof(string), "abc")]
    [InlineData("null", typeof(string), null)]        // JSON null is a null string
    [InlineData("[1,2]", typeof(string), null)]       // no string in an array
    [InlineData("\"abc\"", typeof(Guid), null)]       // unsupported type
    [InlineData("\"yes\"", typeof(bool), null)]       // a string is no bool: null, not a throw
    public void RetrieveValueBasedOnType_ConvertsEachSupportedKind(string json, Type type, object? expected)
    {
        Assert.Equal(expected, Json(json).RetrieveValueBasedOnType(type));
    }

    [Fact]
    public void RetrieveValue_ReadsDateTimesAndGivesNullWithoutAType()
    {
        Assert.Equal(new DateTime(2024, 5, 1, 10, 30, 0), JsonElementConverter.RetrieveValue<DateTime>(Json("\"2024-05-01T10:30:00\"")));
        // A null target type gives null instead of throwing.
        Assert.Null(Json("1").RetrieveValueBasedOnType(null!));
    }

    [Fact]
    public void RetrieveValueBasedOnType_ThrowsForAValueOfTheWrongKind()
    {
        // Asking for an int or a double from a JSON string or literal throws, although a string
        // asked as bool gives null, so the two cases are handled differently.
        Assert.Throws<InvalidOperationException>(() => Json("\"x\"").RetrieveValueBasedOnType(typeof(int)));
        Assert.Throws<InvalidOperationException>(() => Json("true").RetrieveValueBasedOnType(typeof(double)));
        // A date string that does not parse raises FormatException rather than returning null.
        Assert.Throws<FormatException>(() => Json("\"not a date\"").RetrieveValueBasedOnType(typeof(DateTime)));
    }
}
