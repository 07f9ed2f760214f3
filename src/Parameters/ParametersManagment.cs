namespace IXRIVAN.Parameters
{
    /// <summary>
    /// Reads intent extras that arrive as strings, with a fallback for a missing value.
    /// </summary>
    public static class ParametersManagment
    {
        public static string Parameter2String(string value, string defaultValue)
        {
            return value ?? defaultValue;
        }
    }
}
