namespace MDTWeb.Enums
{
    /// <summary>
    /// Validation errors returned when changing a password
    /// </summary>
    public enum EditPasswordValidationError
    {
        /// <summary>
        /// Zero is the fallback value for codes that cannot be read.
        /// </summary>
        UnknownError = 0,
        PasswordIncorrect = 1,
        PasswordRequiredLength = 2,
        PasswordRequireNonLetterOrDigit = 3,
        PasswordRequireDigit = 4,
        PasswordRequireLowerCase = 5,
        PasswordRequireUpperCase = 6
    }
}
