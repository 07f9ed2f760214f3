namespace IXRIVAN.Enum
{
    /// <summary>
    /// Request codes of StartActivityForResult. Camera is the code the grid product adapters pass
    /// for the picture capture (100).
    /// </summary>
    public enum Requests
    {
        Camera = 100
    }
}
