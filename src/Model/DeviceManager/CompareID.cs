namespace Install.Model.DeviceManager
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// This class is to compare printer.
    /// </summary>    
    public class CompareID : IEqualityComparer<SNMPSearchResult>
    {
        /// <summary>
        /// This function is to compare 2 devices.
        /// </summary>
        /// <param name="x">device 1</param>
        /// <param name="y">device 2</param>
        /// <returns>Equal or not</returns>
        public bool Equals(SNMPSearchResult x, SNMPSearchResult y)
        {
            // Two nulls also compare unequal, so null entries are never treated as duplicates.
            if (x == null || y == null)
            {
                return false;
            }

            return x.IPAddress.Equals(y.IPAddress, StringComparison.CurrentCulture);
        }

        /// <summary>
        /// This function is to get hash code of device.
        /// </summary>
        /// <param name="obj">device</param>
        /// <returns>hash code</returns>
        public int GetHashCode(SNMPSearchResult obj)
        {
            // Returns the comparer's own hash, not one from the device, so every device shares one
            // hash and equality rests on Equals alone.
            return this.GetHashCode();
        }
    }
}
