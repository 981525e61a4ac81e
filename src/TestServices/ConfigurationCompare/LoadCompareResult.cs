/*
 * Panel for the load compare: it builds the same layout as the compare result panel, then replaces
 * the text of the top-level labels named lblInfo and label1 with load-compare resource strings.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using TestServices.Properties;

namespace TestServices.ConfigurationCompare
{
    class LoadCompareResult : CompareResult
    {

        public override void BuildLayout(string context)
        {
            base.BuildLayout(context);
            Dictionary<string, string> textByControlName = new Dictionary<string, string>()
            {
                {"lblInfo",Resource.LBLINFO_LOADCOMPARE_Text},
                {"label1",Resource.LABEL1_LOADCOMPARE_Text},
            };

            // Only direct child controls are checked, so labels nested inside other containers
            // keep their text.
            foreach (object c in Controls)
            {
                Label label = c as Label;
                string text = null;
                if (label != null && textByControlName.TryGetValue(label.Name, out text))
                {
                    label.Text = text;
                }
            }
        }
    }
}
