/*
 * Extension helpers turn any object into its string or int form without throwing, falling back to
 * an empty string or zero when the object is null.
 */
using System;
using System.Linq.Expressions;

namespace Tools.Extensions
{
    public static class ObjectX
    {
        public static string ParseNaE(this object toParse)
        {
            string toReturn = "";

            if (toParse != null)
            {
                toReturn = toParse.ToString();
            }

            return toReturn;
        }

        public static int ParseNaZ(this object toParse)
        {
            int toReturn = 0;

            if (toParse != null)
            {
                // If parsing fails, TryParse leaves toReturn at 0, so "3.5" or "12abc" both yield
                // 0.
                Int32.TryParse(toParse.ToString(), out toReturn);
            }

            return toReturn;
        }
    }
}
