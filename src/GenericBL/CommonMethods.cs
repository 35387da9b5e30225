using System.Globalization;

namespace FT.GenericBL
{
    public static class CommonMethods
    {
        /// <summary>
        /// The number with the given decimals and no group separators, so that the page can read it back.
        /// </summary>
        public static string FormatNumber(double dbValue, int intDecimals)
        {
            return dbValue.ToString("F" + intDecimals, CultureInfo.CurrentCulture);
        }
    }
}
