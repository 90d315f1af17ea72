namespace Install.Common
{
    /// <summary>
    /// Page description language of a driver. The drivers of one printer are sorted in the
    /// descending order of these values.
    /// </summary>
    public enum DriverPDL
    {
        PCL = 0,
        PS_H = 1,
        PS_J = 2,
    }
}
