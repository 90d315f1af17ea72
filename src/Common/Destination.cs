namespace Install.Common
{
    /// <summary>
    /// Destination (sales area) of a printer model
    /// </summary>
    public enum Destination
    {
        OB,
        OBAP,
        NB,
        NBAP,
    }
}
