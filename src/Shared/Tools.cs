/*
 * Static display formatters for nullable decimals that use en-US separators, so the output does
 * not vary with the browser's culture.
 */
using Microsoft.AspNetCore.Components.Forms;
using System.Globalization;

namespace ControlRH.Client.Shared
{
    public class Tools
    {
        /// <summary>
        /// Example: 1234.5 gives "$ 1,234.50", while null gives "0.00" with no dollar sign.
        /// </summary>
        public static string formatDinero(decimal? value)
        {
            if (value != null)
            {
                var culture = new CultureInfo("en-US");
                return "$ " + value.Value.ToString("N2", culture);
            }
            else  return "0.00";
            
        }

        /// <summary>
        /// Produces exactly the same text as formatDinero, dollar sign included.
        /// </summary>
        public static string  formatNumero (decimal? value)
        {
            if (value != null)
            {
                var culture = new CultureInfo("en-US");
                return "$ " + value.Value.ToString("N2", culture);
            }
            else return "0.00";

        }

        /// <summary>
        /// Uses three decimals and no symbol: 1234.5 gives "1,234.500", and null gives "0.000".
        /// </summary>
        public static string formatUEN (decimal? value)
        {
            if (value != null)
            {
                var culture = new CultureInfo("en-US");
                return value.Value.ToString("N3", culture);
            }
            else return "0.000";

        }
    }
}
