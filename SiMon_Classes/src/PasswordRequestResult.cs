namespace SiMon_Classes
{
    /// <summary>
    /// Represents the result of an <see cref="InputDialog"/> for password prompting.
    /// </summary>
    public enum PasswordRequestResult
    {
		Unknown,
		ValidAnswer,
        InvalidPassword,
        Cancelled
    }
}
