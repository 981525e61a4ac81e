/*
 * Tracks the depth of a configuration hierarchy relative to a root path, holding one flag per
 * level that is true when parameters sit at that level. A level is the number of non-empty
 * '|'-separated segments in a path minus the root's count. The static helpers build such paths by
 * appending PRM#, CFG# or GRP# segments.
 */
using System.Collections.Generic;

namespace ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping
{
    internal sealed class HierarchyLevelList : List<bool>
    {
        public HierarchyLevelList(string strRootLevelPath)
            : base()
        {
            // m_rootLevel is still 0 here, so this stores the absolute segment count of the root;
            // the first entry stands for the root level.
            m_rootLevel = GetRelativeLevelFromPath(strRootLevelPath);
            this.Add(false);
        }

        public void AddLevel(string strLevelPath)
        {
            AddLevel(strLevelPath, false);
        }

        /// <summary>
        /// A parameter's flag goes on the level of its container: with root "A", "A|CFG#c|PRM#p" is
        /// level 2, minus 1 gives 1, so the list grows to two entries and entry 1 becomes true.
        /// </summary>
        public void AddLevel(string strLevelPath, bool isParameter)
        {
            int level = GetRelativeLevelFromPath(strLevelPath);

            if (isParameter)
            {
                --level;
            }

            while (this.Count <= level)
            {
                this.Add(false);
            }

            if (isParameter)
            {
                this[level] = true;
            }
        }

        public static string _GetParameterAbsolutePath(
            string strParamId,
            string strParentPath)
        {
            string strAbsolutePath =
                strParentPath + "|PRM#" + strParamId;
            return strAbsolutePath;
        }

        public static string _GetConfigAbsolutePath(
            string strConfigId,
            string strParentPath)
        {
            string strAbsolutePath =
                strParentPath + "|CFG#" + strConfigId;
            return strAbsolutePath;
        }

        public static string _GetGroupAbsolutePath(
            string strGroupId,
            string strParentPath)
        {
            string strAbsolutePath =
                strParentPath + "|GRP#" + strGroupId;
            return strAbsolutePath;
        }

        /// <summary>
        /// The check after the prefix match requires a '|' boundary, so "A|B1" is not under "A|B";
        /// an identical id counts as a sub-element.
        /// </summary>
        public static bool _IsSubElementOf(string elementId, string parentId)
        {
            bool isSubElement = elementId.StartsWith(parentId);
            if (isSubElement && elementId.Length > parentId.Length)
            {
                if (elementId.Substring(parentId.Length, 1) != "|")
                {
                    isSubElement = false;
                }
            }

            return isSubElement;
        }

        public bool IsLastLevel(string strLevelPath)
        {
            bool isLastLevel = false;

            int level = GetRelativeLevelFromPath(strLevelPath);
            // The root level 0 is never the last level, even when nothing deeper was added.
            if (level > 0 && level == this.Count - 1)
            {
                isLastLevel = true;
            }

            return isLastLevel;
        }

        public bool IsRootLevel(string strLevelPath)
        {
            int level = GetRelativeLevelFromPath(strLevelPath);
            return level == 0;
        }

        public int GetRelativeLevelFromPath(string strLevelPath)
        {
            int level = strLevelPath.Split(new string[1] { "|" }, System.StringSplitOptions.RemoveEmptyEntries).Length;
            return level - m_rootLevel;
        }

        int m_rootLevel;
    }
}
