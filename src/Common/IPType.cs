namespace Install.Common
{
    /// <summary>
    /// Version of an IP address
    /// </summary>
    public enum IPType
    {
        IPv4,
        IPv6,
    }
}
