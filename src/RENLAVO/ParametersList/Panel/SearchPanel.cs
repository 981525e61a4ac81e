/*
 * Search box that turns Enter, F3 or a link click into an OnSearch event carrying the typed text,
 * an optional column id and the direction "Next". The column combo starts with a "none" entry read
 * from the resources; choosing it, or leaving the combo empty, searches every column. Opening the
 * combo raises OnColumnListAsked so the owner can supply columns through SetColumsLabels, which
 * rebuilds the list only when the set of columns has changed. SearchResult turns the text red on
 * failure, and the next keystroke other than Enter turns it back to black. Public setters re-post
 * themselves to the UI thread with BeginInvoke.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping;

namespace RENLAVO.ParametersList.Panel
{
	/// <summary>
	/// Description résumée de SearchPanel.
	/// </summary>
	public partial class SearchPanel : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// searchArgs always holds three items: the text, a column Id or null, and "Next".
		/// </summary>
		public delegate void SearchHandler(object sender, System.EventArgs e, object[] searchArgs);
        public event SearchHandler OnSearch;

        public delegate void ColumnListAskedHandler(object sender, System.EventArgs e);
        public event ColumnListAskedHandler OnColumnListAsked;

        private delegate void InvokeSearchResult(bool bSucceed);
        private delegate void InvokeSearchEnabled(bool bEnabled);
        private delegate void InvokeSetColumsLabels(ColumnDescriptorCollection columnLabels);

        /// <summary>
        /// The list currently shown, compared by IsSame to skip rebuilds. It stays null until the
        /// first SetColumsLabels.
        /// </summary>
        private ColumnDescriptorCollection columnLabels = null;

        public SearchPanel()
        {
			//
			// Requis pour la prise en charge du Concepteur Windows Forms
			//
			this.InitializeComponent();
            // The designer has already put the resource's "none" string into the combo. Index 0 is
            // selected only when that resource exists.
            panelResources = new System.ComponentModel.ComponentResourceManager(typeof(SearchPanel));
            string strNo = null;

            if (panelResources != null)
            {
                //Gère le tout premier critère en tant que none
                strNo = panelResources.GetString("comboBoxColumnLabels.Items");

                if (strNo != null)
                {
                    this.comboBoxColumnLabels.SelectedIndex = 0;
                }
            }

		}


		public void Search(object sender, System.EventArgs e)
		{
            // With no subscriber, nothing is read or computed.
            if (this.OnSearch == null)
            {
                return;
            }

            string strNo = "";
            if (this.panelResources != null)
            {
                strNo = panelResources.GetString("comboBoxColumnLabels.Items");
            }

            string strSelection = this.comboBoxColumnLabels.Text;
            // The "none" entry or an empty selection searches the whole grid, so the column is
            // null.
            if (strNo == strSelection || strSelection == "")
            {
                //Aucune sélection, on cherche dans toute la grille
                this.OnSearch(sender, e, new object[] { this.textBoxExtSearch.Text, null, "Next" });
            }
            else if (this.comboBoxColumnLabels.SelectedItem is ColumnDescriptor)
            {
                // Only ColumnDescriptor items carry an Id; any other item falls to the null column
                // below.
                this.OnSearch(sender, e, new object[] { this.textBoxExtSearch.Text, ((ColumnDescriptor)this.comboBoxColumnLabels.SelectedItem).Id, "Next" });
            }
            else
            {
                this.OnSearch(sender, e, new object[] { this.textBoxExtSearch.Text, null, "Next" });
            }
		}

        private void linkLabelSearch_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            this.Search(sender, e);
        }

        private void comboBoxColumnLabels_DropDown(object sender, System.EventArgs e)
        {
            if (null != this.OnColumnListAsked)
            {
                this.OnColumnListAsked(sender, e);
            }
        }

        private void textBoxExtSearch_KeyPress(object sender, KeyPressEventArgs e)
        {
            // '\r' is the Enter key.
            if (e.KeyChar == '\r')
            {
                this.Search(sender,e);
            }
            else
            {
                // Typing again after a failed search clears the red set by SearchResult.
                if (textBoxExtSearch.ForeColor != Color.Black)
                {
                    textBoxExtSearch.ForeColor = Color.Black;
                }
            }
        }

        /// <summary>
        /// Attached to the text box, combo, link and the panel itself, so F3 repeats the search
        /// from any of them.
        /// </summary>
        private void OnPreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            if (e.KeyCode == Keys.F3)
            {
                this.Search(sender, e);
            }
        }

        public void SetColumsLabels(ColumnDescriptorCollection columnLabelsList)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new InvokeSetColumsLabels(this.SetColumsLabels), new Object[] { columnLabelsList });
            }
            else
            {
                // An unchanged set keeps the current items and the user's selection.
                if (this.IsSame(this.columnLabels, columnLabelsList))
                {
                    return;
                }

                this.columnLabels = columnLabelsList;

                // Any rebuild drops the selection. The "none" entry is added back and selected, so
                // the column choice resets to none.
                this.comboBoxColumnLabels.Items.Clear();
                //Gère le tout premier critère en tant que none

                string strNo = null;

                if (this.panelResources != null)
                {
                    strNo = panelResources.GetString("comboBoxColumnLabels.Items");

                    if (strNo != null)
                    {
                        this.comboBoxColumnLabels.Items.Add(strNo);
                        this.comboBoxColumnLabels.SelectedIndex = 0;
                    }
                }

                if (null != columnLabelsList)
                {
                    foreach (ColumnDescriptor cd in columnLabelsList)
                    {
                        // Only columns with a label that are marked searchable are offered.
                        if (!String.IsNullOrEmpty(cd.Label) && cd.Searchable)
                        {
                            this.comboBoxColumnLabels.Items.Add(cd);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Compares the lists as sets: Contains is checked in both directions and order is ignored.
        /// Null on either side counts as different, so the first call always rebuilds. For example,
        /// [A,B] and [B,A] match, and [A,A] and [A,B] differ because B is missing from the first.
        /// However, [A,A,B] and [A,B,B] also match, since counts per item are not compared.
        /// </summary>
        private bool IsSame(ColumnDescriptorCollection list1, ColumnDescriptorCollection list2)
        {
            if (null == list1 || null == list2)
            {
                return false;
            }

            if (list1.Count != list2.Count)
            {
                return false;
            }

            foreach (ColumnDescriptor cd in list1)
            {
                if (!list2.Contains(cd))
                {
                    return false;
                }
            }

            foreach (ColumnDescriptor cd in list2)
            {
                if (!list1.Contains(cd))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Sets Enabled on the panel and on each child control explicitly.
        /// </summary>
        public void SearchEnabled(bool bEnabled)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new InvokeSearchEnabled(this.SearchEnabled), new Object[] { bEnabled });
            }
            else
            {
                this.Enabled = bEnabled;
                this.comboBoxColumnLabels.Enabled = bEnabled;
                this.textBoxExtSearch.Enabled = bEnabled;
                this.inLabel.Enabled = bEnabled;
                this.linkLabelSearch.Enabled = bEnabled;
                this.gradientPanelExt.Enabled = bEnabled;
            }
        }

        /// <summary>
        /// Red marks a failed search; black marks success.
        /// </summary>
        public void SearchResult(bool bSucceed)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new InvokeSearchResult(this.SearchResult), new Object[] { bSucceed });
            }
            else
            {
                if (bSucceed)
                {
                    textBoxExtSearch.ForeColor = Color.Black;
                }
                else
                {
                    textBoxExtSearch.ForeColor = Color.Red;
                }
            }
        }
	}
}
