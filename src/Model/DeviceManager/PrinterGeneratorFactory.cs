namespace Install.Model.DeviceManager
{
    using Common.Log;

    /// <summary>
    /// Hands out one cached IPrinterGenerator, choosing the dummy or the regular one by IsDummyMode
    /// and creating each lazily on first request.
    /// </summary>
    public static class PrinterGeneratorFactory
    {
        public static bool IsDummyMode { get; set; }

        public static DummyPrinterGenerator DummyPrinterGenerator { get; set; }

        public static PrinterGenerator PrinterGenerator { get; set; }

        /// <summary>
        /// Create printer service
        /// </summary>
        public static IPrinterGenerator Create()
        {
            Logger.WriteDebugging("START");
            Logger.WriteDebugging("DummyMode : {0}", IsDummyMode);
            if (IsDummyMode)
            {
                Logger.WriteDebugging("END");
                // Reuses the instance stored in the property, so a generator assigned from
                // outside, or one that loaded lists earlier, is returned as is.
                return DummyPrinterGenerator ?? (DummyPrinterGenerator = new DummyPrinterGenerator());
            }
            else
            {
                Logger.WriteDebugging("END");
                return PrinterGenerator ?? (PrinterGenerator = new PrinterGenerator());
            }           
        }
    }
}
