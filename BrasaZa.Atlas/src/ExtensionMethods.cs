namespace BrasaZa.Atlas
{
    public static class ExtensionMethods
    {
        /// <summary>
        /// Centi-dBm per dBm.
        /// </summary>
        public const double ConversionScalar = 100.0;

        /// <summary>
        ///     Converts CdBm to Dbm
        /// </summary>
        public static double ToDbm(this int cdbmValue)
        {
            return (double)cdbmValue / ConversionScalar;
        }

        /// <summary>
        ///     Converts a Dbm value to a CdBm value
        /// </summary>
        /// <param name="dbmValue"></param>
        public static int ToCdbm(this double dbmValue)
        {
            // The cast truncates toward zero, so 10.257 becomes 1025, not 1026.
            return (int)(dbmValue * ConversionScalar);
        }
    }
}
