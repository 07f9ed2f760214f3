/*
 * Key strings for passing dialog arguments and results. The sender and receiver must use the same
 * constant for values to be found.
 */
namespace IXRIVAN.Parameters
{
    public static class DialogParameters
    {
        public const string SelectMode = "SelectMode";
        public const string SelectedId = "SelectedId";
        public const string DialogResult = "DialogResult";
        public const string CustomerId = "CustomerId";
        public const string HesabType = "HesabType";
        public const string ShowOnlyFinalizedFactors = "ShowOnlyFinalizedFactors";
    }
}
