using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ArchitectureLayer.Architecture;
using ScopeGUI;
using ScopePanel.CommonControls;
using ScopePanel.Properties;
using Syncfusion.Windows.Forms.Tools;

namespace ScopePanel.Widgets
{
    /// <summary>
    /// The frame of a scope widget: a header with icon, title and close button, a row of
    /// add/edit/delete/help buttons, the workspace where the widget lists its items and a panel
    /// for the widget's own controls.
    /// </summary>
    public class WidgetBase : UserControl
    {
        private const int HEADER_HEIGHT = 26;
        private const int BUTTON_SIZE = 24;

        protected Panel pnlParent;
        protected GradientPanel pnlHeader;
        protected Panel pnlButtonsContainer;
        protected Panel pnlWidgetSpecificControls;
        protected Panel pnlflpWorkspaceContainer;
        protected FlowLayoutPanel flpWorkspace;
        protected Button btnCloseWindow;
        protected Button btnHelp;
        protected Button btnAdd;
        protected Button btnEdit;
        protected Button btnDelete;

        private readonly IKernel kernel;
        private readonly PictureBox picIcon;
        private readonly Label lblTitle;
        private bool isVisible = true;

        /// <summary>
        /// Raised when the user closes the widget with its close button.
        /// </summary>
        public event EventHandler WidgetClosed = delegate { };

        /// <summary>
        /// Raised when the user asks for the widget's help.
        /// </summary>
        public event EventHandler ShowHelpEvent = delegate { };

        /// <summary>
        /// Only for the designer.
        /// </summary>
        public WidgetBase() : this(null)
        {
        }

        public WidgetBase(IKernel kernel)
        {
            this.kernel = kernel;

            pnlParent = new Panel { Dock = DockStyle.Fill };
            pnlHeader = new GradientPanel { Dock = DockStyle.Top, Height = HEADER_HEIGHT };
            pnlButtonsContainer = new Panel { Dock = DockStyle.Top, Height = HEADER_HEIGHT };
            pnlWidgetSpecificControls = new Panel { Dock = DockStyle.Bottom, Height = 0 };
            pnlflpWorkspaceContainer = new Panel { Dock = DockStyle.Fill };
            flpWorkspace = new FlowLayoutPanel { Dock = DockStyle.Fill, AutoScroll = true };

            picIcon = new PictureBox { Dock = DockStyle.Left, Width = HEADER_HEIGHT, SizeMode = PictureBoxSizeMode.CenterImage };
            lblTitle = new Label { Dock = DockStyle.Left, AutoSize = true, TextAlign = ContentAlignment.MiddleLeft, Padding = new Padding(0, 6, 0, 0) };
            btnCloseWindow = NewButton(Resources.close_button, DockStyle.Right);
            btnHelp = NewButton(Resources.help, DockStyle.Left);
            btnAdd = NewButton(Resources.add, DockStyle.Left);
            btnEdit = NewButton(Resources.modify, DockStyle.Left);
            btnDelete = NewButton(Resources.delete, DockStyle.Left);

            pnlHeader.Controls.Add(btnCloseWindow);
            pnlHeader.Controls.Add(lblTitle);
            pnlHeader.Controls.Add(picIcon);
            pnlButtonsContainer.Controls.Add(btnHelp);
            pnlButtonsContainer.Controls.Add(btnDelete);
            pnlButtonsContainer.Controls.Add(btnEdit);
            pnlButtonsContainer.Controls.Add(btnAdd);
            pnlflpWorkspaceContainer.Controls.Add(flpWorkspace);

            // Docking runs from the last control added, so the header ends up on top.
            pnlParent.Controls.Add(pnlflpWorkspaceContainer);
            pnlParent.Controls.Add(pnlWidgetSpecificControls);
            pnlParent.Controls.Add(pnlButtonsContainer);
            pnlParent.Controls.Add(pnlHeader);
            Controls.Add(pnlParent);

            btnAdd.Click += delegate { AddItem(); };
            btnEdit.Click += delegate { EditItem(); };
            btnDelete.Click += delegate { DeleteItem(); };
            btnHelp.Click += delegate { ShowHelpEvent(this, EventArgs.Empty); };
            btnCloseWindow.Click += delegate
            {
                IsVisible = false;
                WidgetClosed(this, EventArgs.Empty);
            };
        }

        /// <summary>
        /// The kernel of the DTM that shows the widget.
        /// </summary>
        protected IKernel Kernel
        {
            get { return kernel; }
        }

        public string TitleText
        {
            get { return lblTitle.Text; }
            set { lblTitle.Text = value; }
        }

        public Image WidgetIcon
        {
            get { return picIcon.Image; }
            set { picIcon.Image = value; }
        }

        /// <summary>
        /// Whether the user shows the widget; it stays so while the scope tab itself is hidden.
        /// </summary>
        public bool IsVisible
        {
            get { return isVisible; }
            set
            {
                isVisible = value;
                Visible = value;
            }
        }

        public virtual void AddItem()
        {
        }

        public virtual void EditItem()
        {
        }

        public virtual void DeleteItem()
        {
        }

        /// <summary>
        /// Lets the user pick parameters of the list, at most max of them; none when cancelled.
        /// </summary>
        protected List<ParameterInfo> SelectParameters(TreeNode list, List<ParameterInfo> previousSelection, WidgetType widgetType, int max)
        {
            using (SelectParameter selectParameter = new SelectParameter(list, previousSelection, widgetType, kernel))
            {
                selectParameter.MaxParameterAllowed = max;
                return selectParameter.ShowDialog() == DialogResult.OK ? selectParameter.SelectedNodes : new List<ParameterInfo>();
            }
        }

        private static Button NewButton(Image image, DockStyle dock)
        {
            Button button = new Button();
            button.Dock = dock;
            button.Width = BUTTON_SIZE;
            button.FlatStyle = FlatStyle.Flat;
            button.Image = image;
            return button;
        }
    }
}
