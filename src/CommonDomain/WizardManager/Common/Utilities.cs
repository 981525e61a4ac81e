/*
 * Helper for reading one named id out of an attribute path string.
 */
using System;
using System.Collections.Generic;

namespace CommonDomain.WizardManager.Common
{
    public static class Utilities
    {
        /// <summary>
        /// The path is split on '|' into segments, and each segment is split on '#' into an id and
        /// its value, in either order. For "CFG#Wiz1|PRM#Page2" and "PRM", the second segment
        /// matches at index 0 and "Page2" is returned. A null or empty path, or a path where no
        /// segment matches, returns an empty string.
        /// </summary>
        public static string GetAttributeValue(string FullPath, string AttribId)
        {
            if (!string.IsNullOrEmpty(FullPath))
            {
                string[] FullPathArray = FullPath.Split('|');
                List<string> FulllPathList = new List<string>(FullPathArray);
                foreach (string pathValue in FulllPathList)
                {
                    List<string> IdValList = new List<string>(pathValue.Split('#'));
                    if (IdValList.Contains(AttribId))
                    {
                        if (IdValList.BinarySearch(AttribId) == 0)
                        {// Kernel should not return Id value. It has to return actual value. Hence based on the Index we get the actual value
                            return IdValList[1];
                        }
                        else if (IdValList.BinarySearch(AttribId) == 1)
                        {
                            return IdValList[0];
                        }
                    }
                }
            }
            return string.Empty;
        }

    }
}
