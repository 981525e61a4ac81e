/*
 * Shows a safety warning: a coloured title banner with an exclamation icon above hazard, avoidance
 * and consequence texts. Callers set the title and severity with InitializeSafetyHint, set the
 * texts through the Statement properties, then call UpdateLayout to size the panel and recentre
 * the banner. The text setters marshal to the UI thread asynchronously, so a read right after a
 * cross-thread set can still return the old text.
 */
using System;
using static RENLAVO.FM.Architecture.SafetyParams;
using System.Windows.Forms;
using GUILibraryInterfaces.BaseClassContainer;


namespace Servo4.ApplicativeFunctions.SafetyHint
{
    public partial class SafetyHint : PanelContainer
    {
        protected delegate void ChangeControlTextDelegate(Control control, string newText);

        public SafetyHint()
		{
			InitializeComponent();
		}

		/// <summary>
		/// The getter reads the label directly. The setter goes through ChangeControlText, so its
		/// effect is delayed when called off the UI thread.
		/// </summary>
		public string StatementOfAvoidance
		{
			get
			{
                return this.richTextBoxAvoidance.Text;
			}
			set
			{
				this.ChangeControlText(this.richTextBoxAvoidance, value);
			}
		}
        public string StatementOfConsequence
        {
            get
            {
                return this.richTextBoxConsequence.Text;
            }
            set
            {
                this.ChangeControlText(this.richTextBoxConsequence, value);
            }
        }
		public string StatementOfHazard
		{
			get
			{
				return this.labelHazard.Text;
			}
			set
			{
				this.ChangeControlText(this.labelHazard, value);
			}
		}

		public void InitializeSafetyHint(eSafetyType safetyType, string title)
		{
			this.labelTitle.Text = title;
			// OnlyIndication hides the icon and centres the title alone. Example: Width 371 and
			// title width 186 give Left (371 - 186) / 2 = 92.
			if (safetyType == eSafetyType.OnlyIndication)
			{
				int rightLayoutSpace = (this.Width - this.labelTitle.Width) / 2;
				this.labelTitle.Left = rightLayoutSpace;
				this.pictureBoxExclam.Visible = false;
			}
			else
			{				
				// The gap between icon and title is measured from their current positions, so it
				// stays the same across calls. With the designer values the gap is 99 - 93 = 6,
				// and Left is (371 - 32 - 6 - 186) / 2 = 73, which puts the title at 73 + 32 + 6 =
				// 111.
				int distanceLabelPic = this.labelTitle.Left - this.pictureBoxExclam.Right;
				int rightLayoutSpace = (this.Width - this.pictureBoxExclam.Width - distanceLabelPic - this.labelTitle.Width) / 2;
				this.pictureBoxExclam.Visible = true;
				this.pictureBoxExclam.Left = rightLayoutSpace;
				this.labelTitle.Left = this.pictureBoxExclam.Right + distanceLabelPic;
			}
			// Level1 uses red with a white icon and title. Level2 uses orange, and Level3 and
			// OnlyIndication use yellow, both with black. Any other value keeps the current
			// colours.
			switch (safetyType)
			{
				case eSafetyType.DangerLevel1:
					this.panel1.BackColor = System.Drawing.Color.Red;
					this.pictureBoxExclam.Image = Properties.Resources.ExclamWhite;
					this.labelTitle.ForeColor = System.Drawing.Color.White;
					break;
				case eSafetyType.DangerLevel2:
					this.panel1.BackColor = System.Drawing.Color.Orange;
					this.pictureBoxExclam.Image = Properties.Resources.ExclamBlack;
					this.labelTitle.ForeColor = System.Drawing.Color.Black;
					break;
				case eSafetyType.DangerLevel3:
                case eSafetyType.OnlyIndication:
					this.panel1.BackColor = System.Drawing.Color.FromArgb(254, 242, 0);
					this.pictureBoxExclam.Image = Properties.Resources.ExclamBlack;
					this.labelTitle.ForeColor = System.Drawing.Color.Black;
					break;
				default:
					break;
			}
		}

		public void UpdateLayout()
		{
			this.SuspendLayout();
			
            // Leaves 20 pixels below the avoidance text and below the consequence text.
            this.richTextBoxConsequence.Top = this.richTextBoxAvoidance.Bottom + 20;                
			this.Height = this.richTextBoxConsequence.Bottom + 20;

            int width = 0;
            // Scans only direct children except panel1 and sets Width to the largest Right plus
            // 20.
            foreach (Control c in this.Controls)
            {
                if (c != this.panel1)
                {
                    width = Math.Max(width, c.Right); 
                }
            }
            this.Width = width + 20;

            int distanceLabelPic = this.labelTitle.Left - this.pictureBoxExclam.Right;
            int rightLayoutSpace = (this.Width - this.pictureBoxExclam.Width - distanceLabelPic - this.labelTitle.Width) / 2;
            // The icon is made visible again here, even after InitializeSafetyHint hid it for
            // OnlyIndication.
            this.pictureBoxExclam.Visible = true;
            this.pictureBoxExclam.Left = rightLayoutSpace;
            this.labelTitle.Left = this.pictureBoxExclam.Right + distanceLabelPic;

            this.ResumeLayout();
		}

        /// <summary>
        /// Off the UI thread, the call is re-queued with BeginInvoke and returns at once. On the UI
        /// thread, the text is set directly.
        /// </summary>
        private void ChangeControlText(Control control, string newText)
        {
            if (this.InvokeRequired)
            {
                ChangeControlTextDelegate method = new ChangeControlTextDelegate(this.ChangeControlText);
                object[] args = new object[] { control, newText };
                this.BeginInvoke(method, args);
            }
            else
            {
                control.Text = newText;
            }
        }

	}
}
