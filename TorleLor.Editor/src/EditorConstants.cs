/*
 * Holds fixed user Guids and model tag strings as static readonly values that the whole editor
 * shares.
 */
using System;

namespace TorleLor.Editor;

public static class EditorConstants
{
    /// <summary>
    /// Each Guid is parsed once, when the type is first used; a malformed literal would throw a
    /// FormatException at that point.
    /// </summary>
    public static class UserIds
    {
        public static readonly Guid User1 = new Guid("1488F6D6-0514-48E9-BA55-B898BBCACEFF");

        public static readonly Guid User2 = new Guid("2488F6D6-0514-48E9-BA55-B898BBCACEFF");

        public static readonly Guid User3 = new Guid("3488F6D6-0514-48E9-BA55-B898BBCACEFF");
    }
    
    public static class ModelTags
    {
        /// <summary>
        /// These are static readonly rather than const, so callers read the value at run time
        /// instead of compiling it in.
        /// </summary>
        public static readonly string ArithmeticOperation = "arithmetic-operation";
        public static readonly string LogicalOperation = "logical-operation";
        public static readonly string DataSource = "data-source";
    }
}
