using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace CommonDomain.WizardManager.HMI
{
    public class PageSequenceControl : FlowLayoutPanel
    {
        private const string _CTRL_LABEL_NAME = "Label";
        private const string _CTRL_UPARROW_NAME = "UpArrow";
        private const string _CTRL_SUBLABEL_NAME = "SubLabel";

        private System.ComponentModel.IContainer components = null;
        private Dictionary<string, PageSequenceItem> m_pageDict;
        private Dictionary<string, List<PageSequenceItem>> m_labelDict;


        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.ResumeLayout(false);
        }


        #region --- CONSTRUCTORS ---

        /// <summary>
        /// Default Constructor - Initialize Control.
        /// </summary>
        public PageSequenceControl()
        {
            InitializeComponent();
        }

        public PageSequenceControl(System.ComponentModel.IContainer container)
        {
            container.Add(this);

            InitializeComponent();
        }
        #endregion


        /// <summary>
        /// Configure Panel based on given sequence.
        /// </summary>
        /// <param name="labelDict">Page Id to Sequence Label Dictionary.</param>
        public void LoadSequence(Dictionary<string, string> labelDict)
        {
            Label lb = null;
            PictureBox pb = null;
            FlowLayoutPanel flp = null;

            m_pageDict = new Dictionary<string, PageSequenceItem>();
            m_labelDict = new Dictionary<string, List<PageSequenceItem>>();
            PageSequenceItem newObj = null;

            // Go through the page to label dictionary and
            // create a new object for every object in the dictionary
            // Also, create a dictionary with key = label, value = page item
            foreach (string key in labelDict.Keys)
            {
                newObj = new PageSequenceItem(labelDict[key]);

                m_pageDict.Add(key, newObj);

                if (!m_labelDict.ContainsKey(newObj.SequenceLabel))
                {
                    m_labelDict.Add(newObj.SequenceLabel, new List<PageSequenceItem>());
                }
                m_labelDict[newObj.SequenceLabel].Add(newObj);
            }

            // Go through the objetc dictionary and assign the sequence labels
            foreach (List<PageSequenceItem> lstItems in m_labelDict.Values)
            {
                if (lstItems.Count > 1)
                {
                    int seqValue = 1;
                    foreach (PageSequenceItem seqItem in lstItems)
                    {
                        seqItem.SubSequenceLabel = seqValue.ToString() + "/" + lstItems.Count.ToString();
                        seqValue += 1;
                    }
                }
            }

            // Create the control
            int iSize = 1;
            foreach (string labelKey in m_labelDict.Keys)
            {
                // Create FLP to hold the information
                flp = new FlowLayoutPanel();
                flp.FlowDirection = FlowDirection.TopDown;
                flp.WrapContents = false;
                flp.Name = labelKey;
                flp.AutoSize = true;
                Controls.Add(flp);

                // Add the label as the first element
                lb = new Label();
                lb.Text = labelKey;
                lb.Name = _CTRL_LABEL_NAME;
                lb.AutoSize = true;
                flp.Controls.Add(lb);

                // Add a up arrow
                pb = new PictureBox();
                pb.Name = _CTRL_UPARROW_NAME;
                pb.Height = Resources.WizardRes.uparrowblack.Height;
                pb.SizeMode = PictureBoxSizeMode.CenterImage;
                pb.Anchor = AnchorStyles.Left | AnchorStyles.Right;
                flp.Controls.Add(pb);

                // Leave blank for sub labels
                lb = new Label();
                lb.Name = _CTRL_SUBLABEL_NAME;
                lb.AutoSize = true;
                lb.TextAlign = ContentAlignment.MiddleCenter;
                lb.Anchor = AnchorStyles.Left | AnchorStyles.Right;
                flp.Controls.Add(lb);

                // Loop until we hit the last one
                if (iSize < m_labelDict.Keys.Count)
                {
                    // Create a right arrow
                    pb = new PictureBox();
                    pb.Image = Resources.WizardRes.nextarrowgrey;
                    pb.SizeMode = PictureBoxSizeMode.AutoSize;
                    Controls.Add(pb);
                }
                iSize++;
            }
        }

        /// <summary>
        /// Delete all controls in the control.
        /// </summary>
        public void UnloadSequence()
        {
            Controls.Clear();
        }

        /// <summary>
        /// Highlight HMI page based on given page id.
        /// </summary>
        /// <param name="pageId">Page Id.</param>
        public void SetCurrentPage(string pageId)
        {
            if (Controls.Count < 1)
            {
                return;
            }

            // Clean up previous one
            foreach (Control ctrl in Controls)
            {
                if (ctrl as FlowLayoutPanel == null)
                {
                    continue;
                }

                // Reset the label
                Control c = (ctrl as FlowLayoutPanel).Controls[_CTRL_LABEL_NAME];
                c.Font = new Font("Microsoft Sans Serif", 9, FontStyle.Regular);
                c.ForeColor = Color.DarkGray;

                // Remove the arrow
                PictureBox pb = (ctrl as FlowLayoutPanel).Controls[_CTRL_UPARROW_NAME] as PictureBox;
                pb.Image = null;

                // Remove the subsequence label
                c = (ctrl as FlowLayoutPanel).Controls[_CTRL_SUBLABEL_NAME];
                c.Text = string.Empty;
            }

            // Set up current label
            string strPageLabel;
            if (m_pageDict.ContainsKey(pageId))
            {
                strPageLabel = m_pageDict[pageId].SequenceLabel;
                if (Controls[strPageLabel] as FlowLayoutPanel != null)
                {
                    Control c = Controls[strPageLabel] as FlowLayoutPanel;

                    Label lb = c.Controls[_CTRL_LABEL_NAME] as Label;
                    lb.Font = new Font("Microsoft Sans Serif", 9, FontStyle.Bold);
                    lb.ForeColor = Color.Black;

                    PictureBox pb = c.Controls[_CTRL_UPARROW_NAME] as PictureBox;
                    pb.Image = Resources.WizardRes.uparrowblack;

                    lb = c.Controls[_CTRL_SUBLABEL_NAME] as Label;
                    lb.Font = new Font("Microsoft Sans Serif", 9, FontStyle.Bold);
                    lb.ForeColor = Color.Black;
                    lb.Text = m_pageDict[pageId].SubSequenceLabel;
                }
            }
        }

        private class PageSequenceItem
        {
            public PageSequenceItem(string sequenceLabel)
            {
                SequenceLabel = sequenceLabel;
                SubSequenceLabel = string.Empty;
            }

            /// <summary>
            /// Label to the Page bitmap.
            /// </summary>
            public string SequenceLabel { get; set; }

            /// <summary>
            /// Sub sequence directive - example 1/5
            /// </summary>
            public string SubSequenceLabel { get; set; }
        }
    }
}
