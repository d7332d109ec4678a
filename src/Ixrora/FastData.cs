using System.Globalization;

namespace Ixrora
{
    static class FastData
    {
        /// <summary>
        /// Reads a number written with either ',' or '.' as the decimal mark, whatever the culture
        /// of this machine.
        /// </summary>
        public static float ParseCurrentToNonCurrentFloat(string value)
        {
            return float.Parse(value.Replace(',', '.'), CultureInfo.InvariantCulture);
        }
    }
}
