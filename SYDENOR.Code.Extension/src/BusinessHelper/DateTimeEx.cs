using System;

namespace SYDENOR.Code.Extension.BusinessHelper
{
    public static class DateTimeEx
    {
        /// <returns>"2010" in 2010, "2010-2025" later</returns>
        public static string CopyrightYear(this DateTime since)
        {
            int now = DateTime.Now.Year;
            // A start year in the current or a future year prints alone.
            return since.Year >= now ? since.Year.ToString() : string.Format("{0}-{1}", since.Year, now);
        }
    }
}
