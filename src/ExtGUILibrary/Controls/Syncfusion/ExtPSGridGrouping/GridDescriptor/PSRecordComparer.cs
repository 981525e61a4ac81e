/*
 * Orders grid values by splitting each string with AlphaNumericString.Split and comparing the
 * pieces pairwise with AlphaNumericString's own CompareTo. Any non-string value counts as null:
 * two of them compare equal, and one sorts before any string.
 */
using System;
using System.Collections;

namespace ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping.GridDescriptor
{
    public sealed class PSRecordComparer : IComparer
    {
        #region IComparer Members
        public int Compare(object x, object y)
        {
            int returnValue = 0;

            string strX = x as string;
            string strY = y as string;

            // When both are non-strings this is skipped and 0 is returned.
            if ((strX != null) || (strY != null))
            {
                if (strX == null)
                {
                    returnValue = -1;
                }
                else if (strY == null)
                {
                    returnValue = 1;
                }
                else
                {
                    AlphaNumericString[] alphaNumericsX = AlphaNumericString.Split(strX);
                    AlphaNumericString[] alphaNumericsY = AlphaNumericString.Split(strY);

                    // If either split yields no pieces, lastIndex is -1, the loop never runs and
                    // the result stays 0.
                    int lastIndex = Math.Min(alphaNumericsX.Length, alphaNumericsY.Length) - 1;
                    for (int i = 0; i <= lastIndex; ++i)
                    {
                        returnValue = alphaNumericsX[i].CompareTo(alphaNumericsY[i]);
                        if (returnValue != 0)
                        {
                            break;
                        }

                        // All shared pieces matched, so the shorter split sorts first. For
                        // example, with three pieces against two, Length.CompareTo gives 1.
                        if (i == lastIndex)
                        {
                            returnValue = alphaNumericsX.Length.CompareTo(alphaNumericsY.Length);
                        }
                    }
                }
            }

            return returnValue;
        } // public int Compare(object, object);
        #endregion // IComparer Members
    }
}
