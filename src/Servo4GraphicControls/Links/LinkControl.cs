/*
 * Panel that navigates to a linked view when clicked and highlights itself while the mouse is over
 * it. InitializeControl stores the starting back color and, when a LinkId is set, hooks the mouse
 * handlers onto every nested child, so hovering or clicking a child acts like doing it on the
 * panel. A click asks the link manager, given through SetLinkManager, to open the panel named by
 * LinkId. The hover handlers swap the back color only while the link is active.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Servo4GraphicControls.Base;

namespace Servo4GraphicControls.Links
{
    public class LinkControl:GenericControl, ILinkControl
    {
        #region Fields
        /// <summary>
        /// Set from outside through SetLinkManager; until then a click does nothing.
        /// </summary>
        protected ILinkManager linkManager;
        private System.ComponentModel.IContainer components;
 
        /// <summary>
        /// Captured in InitializeControl so that leaving the panel can rebuild its starting color.
        /// </summary>
        protected Color INITIAL_BACKCOLOR;
        protected string linkId = string.Empty;
        /// <summary>
        /// Cleared by InitializeControl when no LinkId is set, which turns off the hover highlight.
        /// </summary>
        protected bool linkIsActive = true;
        #endregion Fields

        #region Constructor
        public LinkControl()
        {
            this.InitializeComponent();
        }
        #endregion Constructor

        #region Properties
        /// <summary>
        /// Get or Set the LinkId
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Category("PS3 Property")]
        [System.ComponentModel.Description("Put here the TreenodeId")]
        public string LinkId
        {
            get { return linkId; }
            set { linkId = value; }
        }

        #endregion Properties

        public override void InitializeControl()
        {
            //HINT Mettre ici tout le code qui s'éxécute à l'ouverture de l'ihm
            //Initializing
            base.InitializeControl();
            // Read after the base initialization, so the saved color is whatever BackColor is at
            // this point.
            INITIAL_BACKCOLOR = BackColor;

            // Without a LinkId the children get no mouse handlers, and the panel's own hover
            // handlers skip the color change.
            if (string.IsNullOrEmpty(linkId))
            {
                linkIsActive = false;
                return;
            }
            // Each call adds another set of handlers to every child, so this relies on
            // InitializeControl running once, after the children have been added.
            RegisterMouseEventsOnAllSubControls(Controls);       
        }

        #region GetterSetter
        public void SetLinkManager(ILinkManager linkManager)
        {
            this.linkManager = linkManager;
        }
        #endregion GetterSetter

        #region UiHandler

        private void ChangeBackColor(bool active)
        {
            // Hover gives a gray with alpha 120 and all channels at 120; leaving rebuilds the
            // color from the saved alpha and RGB.
            int lighter = active?120 :INITIAL_BACKCOLOR.A;
            if (active)
                BackColor = Color.FromArgb(lighter, lighter, lighter, lighter);
            else
                BackColor = Color.FromArgb(lighter, INITIAL_BACKCOLOR.R, INITIAL_BACKCOLOR.G, INITIAL_BACKCOLOR.B);
        }

        private void GoToLink()
        {
            // Only a null LinkId is checked here; the manager decides what an id means.
            if (LinkId != null )
            {
                if (linkManager != null)
                {
                    linkManager.GoToLinkedPanel(linkId);
                }
            }
        }
        #endregion UiHandler

        #region Event Definition

        #region MouseEventHandler
        /// <summary>
        /// Fires both from the panel itself and from every child hooked up by
        /// RegisterMouseEventsOnAllSubControls.
        /// </summary>
        private void OnMouseClick(object sender, MouseEventArgs e)
        {
            GoToLink();
        }

        private void OnMouseEnter(object sender, EventArgs e)
        {
            if (linkIsActive)
            {
                ChangeBackColor(true);
            }
        }

        private void OnMouseLeave(object sender, EventArgs e)
        {
            if (linkIsActive)
            {
                ChangeBackColor(false);
            }
        }

        #endregion MouseEventHandler

        #endregion GenericEventDefinition



        /// <summary>
        /// Register mouse events on all sub controls
        /// </summary>
        /// <param name="controls"></param>
        private void RegisterMouseEventsOnAllSubControls(Control.ControlCollection controls)
        {
            // Entries that are not a Control are skipped.
            foreach (var item in controls)
            {
                var control = item as Control;
                if (control != null)
                {
                    control.MouseEnter += new EventHandler(OnMouseEnter);
                    control.MouseLeave += new EventHandler(OnMouseLeave);
                    control.MouseClick += new MouseEventHandler(OnMouseClick);

                    // Recursing lets nested children, such as a label inside an inner panel,
                    // forward their mouse events too.
                    RegisterMouseEventsOnAllSubControls(control.Controls);
                }
            }
        }

        #region Component Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components is only disposed when it was created and disposing is true.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();

            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.BackColor = System.Drawing.Color.Transparent;
            this.DoubleBuffered = true;
            this.Name = "LinkControl";
            this.MouseLeave += new System.EventHandler(this.OnMouseLeave);
            this.MouseClick += new System.Windows.Forms.MouseEventHandler(this.OnMouseClick);
            this.MouseEnter += new System.EventHandler(this.OnMouseEnter);
            this.ResumeLayout(false);
        }

        #endregion Component Designer generated code
    }
}
