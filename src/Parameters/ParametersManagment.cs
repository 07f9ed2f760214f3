namespace IXRIVAN.Parameters
{
    /// <summary>
    /// Reads values passed between screens as strings.
    /// </summary>
    public static class ParametersManagment
    {
        /// <summary>
        /// A missing or unparsable value gives defaultValue.
        /// </summary>
        public static int Parameter2int(string value, int defaultValue)
        {
            return int.TryParse(value, out int result) ? result : defaultValue;
        }
    }
}
