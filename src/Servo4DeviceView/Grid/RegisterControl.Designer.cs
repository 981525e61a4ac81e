using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Servo4utils.Register;
using Syncfusion.Windows.Forms;


namespace Servo4DeviceView.Grid
{
    public partial class RegisterControl
    {
        private Servo4utils.Register.RegisterValue registerValue;
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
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
            this.mainLayout = new System.Windows.Forms.TableLayoutPanel();
            this.SuspendLayout();
            // 
            // mainLayout
            // 
            this.mainLayout.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.mainLayout.BackColor = System.Drawing.Color.Transparent;
            this.mainLayout.ColumnCount = 1;
            this.mainLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.mainLayout.Location = new System.Drawing.Point(0, 0);
            this.mainLayout.Name = "mainLayout";
            this.mainLayout.RowCount = 1;
            this.mainLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.mainLayout.Size = new System.Drawing.Size(300, 100);
            this.mainLayout.TabIndex = 0;
            // 
            // RegisterControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.mainLayout);
            this.MinimumSize = new System.Drawing.Size(300, 0);
            this.Name = "RegisterControl";
            this.Size = new System.Drawing.Size(300, 186);
            this.ResumeLayout(false);

        }

        private TableLayoutPanel mainLayout;
    }

    public partial class RegisterControl : UserControl
    {
        #region public

        public RegisterControl()
        {
            InitializeComponent();
        }

        public bool AllControlsAreValidated { get { return GetAllControlsAreValidated(); } }
        public RegisterValue RegisterValue { get { return this.registerValue; } }

        public void Clear()
        {
            for (int i = mainLayout.Controls.Count - 1; i >= 0; --i)
            {
                mainLayout.Controls[i].Dispose();
            }
            mainLayout.Controls.Clear();
            mainLayout.RowStyles.Clear();
        }
        public void ProcessOnReturnKeyDown()
        {
            foreach (object child in mainLayout.Controls)

            {
                InnerControl ct = child as InnerControl;
                if (ct != null && !ct.IsValidated)
                {
                    ct.ProcessOnReturnKeyDown();
                    break;
                }                
            }           
        }

        public void SetContent(RegisterValue registerValue)
        {
            // seeds the table layout panel with InnerControl
            // children, sizing the table and layout panels

            this.registerValue = registerValue;

            // remove existing row styles

            mainLayout.RowStyles.Clear();

            // initialise the layout control

            mainLayout.RowCount = registerValue.Values.Count;
            mainLayout.AutoSize = true;

            // create a row style for each value of the register

            for (int index = 0; index < registerValue.Values.Count; ++index)
            {
                mainLayout.RowStyles.Add(new RowStyle(SizeType.Absolute, 100));
            }
            // create each value's control and place it in the layout panel

            int controlHeight = 0;

            for(int index = 0; index < registerValue.Values.Count; ++index)
            {
                InnerValue innerValue = registerValue.Values[index];

                InnerControl innerControl = null;
                if (innerValue.Type == "BIT")
                {
                    innerControl = new global::Servo4DeviceView.Grid.BitControl((BitValue)innerValue);
                }
                else
                {
                    innerControl = new global::Servo4DeviceView.Grid.FieldControl((FieldValue)innerValue);                    
                }

                innerControl.Dock = DockStyle.Fill;
                innerControl.Height = innerControl.MinimumSize.Height;
                innerControl.Margin = new Padding(0);

                mainLayout.RowStyles[index].Height = innerControl.MinimumSize.Height;

                controlHeight += innerControl.MinimumSize.Height;

                // add the control to the panel

                mainLayout.Controls.Add(innerControl, 0, index);
            }

            // set the minimum height of the panel and its layout

            mainLayout.Height = controlHeight;
            MinimumSize = new Size(300, controlHeight);

        }
        #endregion public

        #region private

        private bool GetAllControlsAreValidated()
        {
            foreach (object child in mainLayout.Controls)
            {
                if (child as InnerControl != null
                 && !((InnerControl)child).IsValidated)
                    return false;
            }

            return true;
        }

        #endregion private

    }
}
