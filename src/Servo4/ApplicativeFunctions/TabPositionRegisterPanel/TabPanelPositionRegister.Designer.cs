using System.ComponentModel;
using System.Windows.Forms;
using Servo4GraphicControls.Combos;
using Servo4GraphicControls.Edit;
using Servo4GraphicControls.Labels;
using System.Drawing;

namespace Servo4.ApplicativeFunctions.TabPositionRegisterPanel 
{
	partial class TabPanelPositionRegister
	{
		/// <summary>
		/// Designer variable used to keep track of non-visual components.
		/// </summary>
		private IContainer components;

		/// <summary>
		/// Disposes resources used by the control.
		/// </summary>
		/// <param name="disposing">
		///	 <c>true</c> if managed resources should be disposed; otherwise, <c>false</c>.
		/// </param>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TabPanelPositionRegister));
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.groupBox6 = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel7 = new System.Windows.Forms.TableLayoutPanel();
            this.PostionRegister2Label = new Servo4GraphicControls.Labels.LabelControl();
            this.groupBox5 = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel6 = new System.Windows.Forms.TableLayoutPanel();
            this.PositionRegister1label = new Servo4GraphicControls.Labels.LabelControl();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel5 = new System.Windows.Forms.TableLayoutPanel();
            this.Servo4ComboControl3 = new Servo4GraphicControls.Combos.ComboControl();
            this.servo4LabelControl16 = new Servo4GraphicControls.Labels.LabelControl();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel4 = new System.Windows.Forms.TableLayoutPanel();
            this.Servo4ComboControl2 = new Servo4GraphicControls.Combos.ComboControl();
            this.servo4LabelControl8 = new Servo4GraphicControls.Labels.LabelControl();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
            this.servo4LabelControl17 = new Servo4GraphicControls.Labels.LabelControl();
            this.servo4LabelControl10 = new Servo4GraphicControls.Labels.LabelControl();
            this.servo4LabelControl12 = new Servo4GraphicControls.Labels.LabelControl();
            this.servo4LabelControl11 = new Servo4GraphicControls.Labels.LabelControl();
            this.servo4LabelControl13 = new Servo4GraphicControls.Labels.LabelControl();
            this.servo4LabelControl14 = new Servo4GraphicControls.Labels.LabelControl();
            this.servo4LabelControl15 = new Servo4GraphicControls.Labels.LabelControl();
            this.Servo4ComboControl4 = new Servo4GraphicControls.Combos.ComboControl();
            this.servo4SimpleEditControl3 = new Servo4GraphicControls.Edit.SimpleEditControl();
            this.servo4SimpleEditControl4 = new Servo4GraphicControls.Edit.SimpleEditControl();
            this.Servo4ComboControl6 = new Servo4GraphicControls.Combos.ComboControl();
            this.button2 = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.servo4LabelControl1 = new Servo4GraphicControls.Labels.LabelControl();
            this.servo4LabelControl2 = new Servo4GraphicControls.Labels.LabelControl();
            this.servo4LabelControl3 = new Servo4GraphicControls.Labels.LabelControl();
            this.servo4LabelControl4 = new Servo4GraphicControls.Labels.LabelControl();
            this.servo4LabelControl5 = new Servo4GraphicControls.Labels.LabelControl();
            this.servo4LabelControl6 = new Servo4GraphicControls.Labels.LabelControl();
            this.servo4LabelControl7 = new Servo4GraphicControls.Labels.LabelControl();
            this.Servo4ComboControl1 = new Servo4GraphicControls.Combos.ComboControl();
            this.servo4SimpleEditControl1 = new Servo4GraphicControls.Edit.SimpleEditControl();
            this.Servo4ComboControl5 = new Servo4GraphicControls.Combos.ComboControl();
            this.servo4SimpleEditControl2 = new Servo4GraphicControls.Edit.SimpleEditControl();
            this.button1 = new System.Windows.Forms.Button();
            this.button3 = new System.Windows.Forms.Button();
            this.tableLayoutPanel1.SuspendLayout();
            this.groupBox6.SuspendLayout();
            this.tableLayoutPanel7.SuspendLayout();
            this.groupBox5.SuspendLayout();
            this.tableLayoutPanel6.SuspendLayout();
            this.groupBox4.SuspendLayout();
            this.tableLayoutPanel5.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.tableLayoutPanel4.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.tableLayoutPanel3.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.groupBox6, 1, 2);
            this.tableLayoutPanel1.Controls.Add(this.groupBox5, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.groupBox4, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.groupBox3, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.groupBox2, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.groupBox1, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.button3, 0, 3);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // groupBox6
            // 
            this.groupBox6.Controls.Add(this.tableLayoutPanel7);
            resources.ApplyResources(this.groupBox6, "groupBox6");
            this.groupBox6.Name = "groupBox6";
            this.groupBox6.TabStop = false;
            // 
            // tableLayoutPanel7
            // 
            resources.ApplyResources(this.tableLayoutPanel7, "tableLayoutPanel7");
            this.tableLayoutPanel7.Controls.Add(this.PostionRegister2Label, 0, 0);
            this.tableLayoutPanel7.Name = "tableLayoutPanel7";
            // 
            // PostionRegister2Label
            // 
            resources.ApplyResources(this.PostionRegister2Label, "PostionRegister2Label");
            this.PostionRegister2Label.AttributeId = "area1Value";
            this.PostionRegister2Label.Name = "PostionRegister2Label";
            this.PostionRegister2Label.ParameterFullPath = "";
            this.PostionRegister2Label.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.PostionRegister2Label.TextPosition = System.Windows.Forms.AnchorStyles.Left;
            // 
            // groupBox5
            // 
            this.groupBox5.Controls.Add(this.tableLayoutPanel6);
            resources.ApplyResources(this.groupBox5, "groupBox5");
            this.groupBox5.Name = "groupBox5";
            this.groupBox5.TabStop = false;
            // 
            // tableLayoutPanel6
            // 
            resources.ApplyResources(this.tableLayoutPanel6, "tableLayoutPanel6");
            this.tableLayoutPanel6.Controls.Add(this.PositionRegister1label, 0, 0);
            this.tableLayoutPanel6.Name = "tableLayoutPanel6";
            // 
            // PositionRegister1label
            // 
            resources.ApplyResources(this.PositionRegister1label, "PositionRegister1label");
            this.PositionRegister1label.AttributeId = "area1Value";
            this.PositionRegister1label.Name = "PositionRegister1label";
            this.PositionRegister1label.ParameterFullPath = "";
            this.PositionRegister1label.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.PositionRegister1label.TextPosition = System.Windows.Forms.AnchorStyles.Left;
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.tableLayoutPanel5);
            resources.ApplyResources(this.groupBox4, "groupBox4");
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.TabStop = false;
            // 
            // tableLayoutPanel5
            // 
            resources.ApplyResources(this.tableLayoutPanel5, "tableLayoutPanel5");
            this.tableLayoutPanel5.Controls.Add(this.Servo4ComboControl3, 1, 0);
            this.tableLayoutPanel5.Controls.Add(this.servo4LabelControl16, 0, 0);
            this.tableLayoutPanel5.Name = "tableLayoutPanel5";
            // 
            // Servo4ComboControl3
            // 
            resources.ApplyResources(this.Servo4ComboControl3, "Servo4ComboControl3");
            this.Servo4ComboControl3.AttributeId = "Value";
            this.Servo4ComboControl3.ComboBackColor = System.Drawing.Color.Lavender;
            this.Servo4ComboControl3.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.Servo4ComboControl3.FormattingEnabled = true;
            this.Servo4ComboControl3.Name = "Servo4ComboControl3";
            this.Servo4ComboControl3.ParameterFullPath = "MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#ID_PREG_CH2START";
            this.Servo4ComboControl3.SendValueToDevice = true;
            // 
            // servo4LabelControl16
            // 
            resources.ApplyResources(this.servo4LabelControl16, "servo4LabelControl16");
            this.servo4LabelControl16.AttributeId = "ShortLabel";
            this.servo4LabelControl16.Name = "servo4LabelControl16";
            this.servo4LabelControl16.ParameterFullPath = "MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#ID_PREG_CH2START";
            this.servo4LabelControl16.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.servo4LabelControl16.TextPosition = System.Windows.Forms.AnchorStyles.None;
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.tableLayoutPanel4);
            resources.ApplyResources(this.groupBox3, "groupBox3");
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.TabStop = false;
            // 
            // tableLayoutPanel4
            // 
            resources.ApplyResources(this.tableLayoutPanel4, "tableLayoutPanel4");
            this.tableLayoutPanel4.Controls.Add(this.Servo4ComboControl2, 0, 0);
            this.tableLayoutPanel4.Controls.Add(this.servo4LabelControl8, 0, 0);
            this.tableLayoutPanel4.Name = "tableLayoutPanel4";
            // 
            // Servo4ComboControl2
            // 
            resources.ApplyResources(this.Servo4ComboControl2, "Servo4ComboControl2");
            this.Servo4ComboControl2.AttributeId = "Value";
            this.Servo4ComboControl2.ComboBackColor = System.Drawing.Color.Lavender;
            this.Servo4ComboControl2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.Servo4ComboControl2.FormattingEnabled = true;
            this.Servo4ComboControl2.Name = "Servo4ComboControl2";
            this.Servo4ComboControl2.ParameterFullPath = "MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#ID_PREG_CH1START";
            this.Servo4ComboControl2.SendValueToDevice = true;
            // 
            // servo4LabelControl8
            // 
            resources.ApplyResources(this.servo4LabelControl8, "servo4LabelControl8");
            this.servo4LabelControl8.AttributeId = "ShortLabel";
            this.servo4LabelControl8.Name = "servo4LabelControl8";
            this.servo4LabelControl8.ParameterFullPath = "MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#ID_PREG_CH1START";
            this.servo4LabelControl8.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.servo4LabelControl8.TextPosition = System.Windows.Forms.AnchorStyles.None;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.tableLayoutPanel3);
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // tableLayoutPanel3
            // 
            resources.ApplyResources(this.tableLayoutPanel3, "tableLayoutPanel3");
            this.tableLayoutPanel3.Controls.Add(this.servo4LabelControl17, 0, 6);
            this.tableLayoutPanel3.Controls.Add(this.servo4LabelControl10, 0, 0);
            this.tableLayoutPanel3.Controls.Add(this.servo4LabelControl12, 0, 2);
            this.tableLayoutPanel3.Controls.Add(this.servo4LabelControl11, 0, 1);
            this.tableLayoutPanel3.Controls.Add(this.servo4LabelControl13, 0, 3);
            this.tableLayoutPanel3.Controls.Add(this.servo4LabelControl14, 0, 4);
            this.tableLayoutPanel3.Controls.Add(this.servo4LabelControl15, 0, 5);
            this.tableLayoutPanel3.Controls.Add(this.Servo4ComboControl4, 1, 1);
            this.tableLayoutPanel3.Controls.Add(this.servo4SimpleEditControl3, 1, 3);
            this.tableLayoutPanel3.Controls.Add(this.servo4SimpleEditControl4, 1, 4);
            this.tableLayoutPanel3.Controls.Add(this.Servo4ComboControl6, 1, 6);
            this.tableLayoutPanel3.Controls.Add(this.button2, 2, 7);
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            // 
            // servo4LabelControl17
            // 
            resources.ApplyResources(this.servo4LabelControl17, "servo4LabelControl17");
            this.servo4LabelControl17.AttributeId = "ShortLabel";
            this.servo4LabelControl17.Name = "servo4LabelControl17";
            this.servo4LabelControl17.ParameterFullPath = "MDL#DeviceParameters|CFG#Main|CFG#EEPROM|PRM#ID_PREG_CH2MODE";
            this.servo4LabelControl17.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.servo4LabelControl17.TextPosition = System.Windows.Forms.AnchorStyles.None;
            // 
            // servo4LabelControl10
            // 
            resources.ApplyResources(this.servo4LabelControl10, "servo4LabelControl10");
            this.tableLayoutPanel3.SetColumnSpan(this.servo4LabelControl10, 4);
            this.servo4LabelControl10.AttributeId = "ExtraLabel";
            this.servo4LabelControl10.Name = "servo4LabelControl10";
            this.servo4LabelControl10.ParameterFullPath = "MDL#DeviceParameters|CFG#Main|CFG#EEPROM|PRM#ID_PREG_CH2SOURCE";
            this.servo4LabelControl10.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.servo4LabelControl10.TextPosition = System.Windows.Forms.AnchorStyles.Left;
            // 
            // servo4LabelControl12
            // 
            resources.ApplyResources(this.servo4LabelControl12, "servo4LabelControl12");
            this.tableLayoutPanel3.SetColumnSpan(this.servo4LabelControl12, 4);
            this.servo4LabelControl12.AttributeId = "ExtraLabel";
            this.servo4LabelControl12.Name = "servo4LabelControl12";
            this.servo4LabelControl12.ParameterFullPath = "MDL#DeviceParameters|CFG#Main|CFG#EEPROM|PRM#ID_PREG_CH2PA";
            this.servo4LabelControl12.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.servo4LabelControl12.TextPosition = System.Windows.Forms.AnchorStyles.Left;
            // 
            // servo4LabelControl11
            // 
            resources.ApplyResources(this.servo4LabelControl11, "servo4LabelControl11");
            this.servo4LabelControl11.AttributeId = "ShortLabel";
            this.servo4LabelControl11.Name = "servo4LabelControl11";
            this.servo4LabelControl11.ParameterFullPath = "MDL#DeviceParameters|CFG#Main|CFG#EEPROM|PRM#ID_PREG_CH2SOURCE";
            this.servo4LabelControl11.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.servo4LabelControl11.TextPosition = System.Windows.Forms.AnchorStyles.None;
            // 
            // servo4LabelControl13
            // 
            resources.ApplyResources(this.servo4LabelControl13, "servo4LabelControl13");
            this.servo4LabelControl13.AttributeId = "ShortLabel";
            this.servo4LabelControl13.Name = "servo4LabelControl13";
            this.servo4LabelControl13.ParameterFullPath = "MDL#DeviceParameters|CFG#Main|CFG#EEPROM|PRM#ID_PREG_CH2PA";
            this.servo4LabelControl13.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.servo4LabelControl13.TextPosition = System.Windows.Forms.AnchorStyles.None;
            // 
            // servo4LabelControl14
            // 
            resources.ApplyResources(this.servo4LabelControl14, "servo4LabelControl14");
            this.servo4LabelControl14.AttributeId = "ShortLabel";
            this.servo4LabelControl14.Name = "servo4LabelControl14";
            this.servo4LabelControl14.ParameterFullPath = "MDL#DeviceParameters|CFG#Main|CFG#EEPROM|PRM#ID_PREG_CH2PB";
            this.servo4LabelControl14.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.servo4LabelControl14.TextPosition = System.Windows.Forms.AnchorStyles.None;
            // 
            // servo4LabelControl15
            // 
            resources.ApplyResources(this.servo4LabelControl15, "servo4LabelControl15");
            this.tableLayoutPanel3.SetColumnSpan(this.servo4LabelControl15, 4);
            this.servo4LabelControl15.AttributeId = "ExtraLabel";
            this.servo4LabelControl15.Name = "servo4LabelControl15";
            this.servo4LabelControl15.ParameterFullPath = "MDL#DeviceParameters|CFG#Main|CFG#EEPROM|PRM#ID_PREG_CH2MODE";
            this.servo4LabelControl15.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.servo4LabelControl15.TextPosition = System.Windows.Forms.AnchorStyles.Left;
            // 
            // Servo4ComboControl4
            // 
            resources.ApplyResources(this.Servo4ComboControl4, "Servo4ComboControl4");
            this.Servo4ComboControl4.AttributeId = "Value";
            this.Servo4ComboControl4.ComboBackColor = System.Drawing.Color.Lavender;
            this.Servo4ComboControl4.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.Servo4ComboControl4.FormattingEnabled = true;
            this.Servo4ComboControl4.Name = "Servo4ComboControl4";
            this.Servo4ComboControl4.ParameterFullPath = "MDL#DeviceParameters|CFG#Main|CFG#EEPROM|PRM#ID_PREG_CH2SOURCE";
            this.Servo4ComboControl4.SendValueToDevice = false;
            // 
            // servo4SimpleEditControl3
            // 
            resources.ApplyResources(this.servo4SimpleEditControl3, "servo4SimpleEditControl3");
            this.servo4SimpleEditControl3.AttributeId = "Value";
            this.servo4SimpleEditControl3.EditBackColor = System.Drawing.Color.Lavender;
            this.servo4SimpleEditControl3.Name = "servo4SimpleEditControl3";
            this.servo4SimpleEditControl3.ParameterFullPath = "MDL#DeviceParameters|CFG#Main|CFG#EEPROM|PRM#ID_PREG_CH2PA";
            this.servo4SimpleEditControl3.ReadOnly = false;
            this.servo4SimpleEditControl3.UnitAttributeId = "UnitLabel";
            this.servo4SimpleEditControl3.UnitDisplayed = false;
            // 
            // servo4SimpleEditControl4
            // 
            resources.ApplyResources(this.servo4SimpleEditControl4, "servo4SimpleEditControl4");
            this.servo4SimpleEditControl4.AttributeId = "Value";
            this.servo4SimpleEditControl4.EditBackColor = System.Drawing.Color.Lavender;
            this.servo4SimpleEditControl4.Name = "servo4SimpleEditControl4";
            this.servo4SimpleEditControl4.ParameterFullPath = "MDL#DeviceParameters|CFG#Main|CFG#EEPROM|PRM#ID_PREG_CH2PB";
            this.servo4SimpleEditControl4.ReadOnly = false;
            this.servo4SimpleEditControl4.UnitAttributeId = "UnitLabel";
            this.servo4SimpleEditControl4.UnitDisplayed = false;
            // 
            // Servo4ComboControl6
            // 
            resources.ApplyResources(this.Servo4ComboControl6, "Servo4ComboControl6");
            this.Servo4ComboControl6.AttributeId = "Value";
            this.Servo4ComboControl6.ComboBackColor = System.Drawing.Color.Lavender;
            this.Servo4ComboControl6.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.Servo4ComboControl6.FormattingEnabled = true;
            this.Servo4ComboControl6.Name = "Servo4ComboControl6";
            this.Servo4ComboControl6.ParameterFullPath = "MDL#DeviceParameters|CFG#Main|CFG#EEPROM|PRM#ID_PREG_CH2MODE";
            this.Servo4ComboControl6.SendValueToDevice = false;
            // 
            // button2
            // 
            resources.ApplyResources(this.button2, "button2");
            this.button2.Name = "button2";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new System.EventHandler(this.button2_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.tableLayoutPanel2);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // tableLayoutPanel2
            // 
            resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
            this.tableLayoutPanel2.Controls.Add(this.servo4LabelControl1, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.servo4LabelControl2, 0, 1);
            this.tableLayoutPanel2.Controls.Add(this.servo4LabelControl3, 0, 2);
            this.tableLayoutPanel2.Controls.Add(this.servo4LabelControl4, 0, 3);
            this.tableLayoutPanel2.Controls.Add(this.servo4LabelControl5, 0, 4);
            this.tableLayoutPanel2.Controls.Add(this.servo4LabelControl6, 0, 5);
            this.tableLayoutPanel2.Controls.Add(this.servo4LabelControl7, 0, 6);
            this.tableLayoutPanel2.Controls.Add(this.Servo4ComboControl1, 1, 1);
            this.tableLayoutPanel2.Controls.Add(this.servo4SimpleEditControl1, 1, 3);
            this.tableLayoutPanel2.Controls.Add(this.Servo4ComboControl5, 1, 6);
            this.tableLayoutPanel2.Controls.Add(this.servo4SimpleEditControl2, 1, 4);
            this.tableLayoutPanel2.Controls.Add(this.button1, 2, 7);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            // 
            // servo4LabelControl1
            // 
            resources.ApplyResources(this.servo4LabelControl1, "servo4LabelControl1");
            this.tableLayoutPanel2.SetColumnSpan(this.servo4LabelControl1, 4);
            this.servo4LabelControl1.AttributeId = "ExtraLabel";
            this.servo4LabelControl1.Name = "servo4LabelControl1";
            this.servo4LabelControl1.ParameterFullPath = "MDL#DeviceParameters|CFG#Main|CFG#EEPROM|PRM#ID_PREG_CH1SOURCE";
            this.servo4LabelControl1.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.servo4LabelControl1.TextPosition = System.Windows.Forms.AnchorStyles.Left;
            // 
            // servo4LabelControl2
            // 
            resources.ApplyResources(this.servo4LabelControl2, "servo4LabelControl2");
            this.servo4LabelControl2.AttributeId = "ShortLabel";
            this.servo4LabelControl2.Name = "servo4LabelControl2";
            this.servo4LabelControl2.ParameterFullPath = "MDL#DeviceParameters|CFG#Main|CFG#EEPROM|PRM#ID_PREG_CH1SOURCE";
            this.servo4LabelControl2.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.servo4LabelControl2.TextPosition = System.Windows.Forms.AnchorStyles.None;
            // 
            // servo4LabelControl3
            // 
            resources.ApplyResources(this.servo4LabelControl3, "servo4LabelControl3");
            this.tableLayoutPanel2.SetColumnSpan(this.servo4LabelControl3, 4);
            this.servo4LabelControl3.AttributeId = "ExtraLabel";
            this.servo4LabelControl3.Name = "servo4LabelControl3";
            this.servo4LabelControl3.ParameterFullPath = "MDL#DeviceParameters|CFG#Main|CFG#EEPROM|PRM#ID_PREG_CH1PA";
            this.servo4LabelControl3.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.servo4LabelControl3.TextPosition = System.Windows.Forms.AnchorStyles.Left;
            // 
            // servo4LabelControl4
            // 
            resources.ApplyResources(this.servo4LabelControl4, "servo4LabelControl4");
            this.servo4LabelControl4.AttributeId = "ShortLabel";
            this.servo4LabelControl4.Name = "servo4LabelControl4";
            this.servo4LabelControl4.ParameterFullPath = "MDL#DeviceParameters|CFG#Main|CFG#EEPROM|PRM#ID_PREG_CH1PA";
            this.servo4LabelControl4.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.servo4LabelControl4.TextPosition = System.Windows.Forms.AnchorStyles.None;
            // 
            // servo4LabelControl5
            // 
            resources.ApplyResources(this.servo4LabelControl5, "servo4LabelControl5");
            this.servo4LabelControl5.AttributeId = "ShortLabel";
            this.servo4LabelControl5.Name = "servo4LabelControl5";
            this.servo4LabelControl5.ParameterFullPath = "MDL#DeviceParameters|CFG#Main|CFG#EEPROM|PRM#ID_PREG_CH1PB";
            this.servo4LabelControl5.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.servo4LabelControl5.TextPosition = System.Windows.Forms.AnchorStyles.None;
            // 
            // servo4LabelControl6
            // 
            resources.ApplyResources(this.servo4LabelControl6, "servo4LabelControl6");
            this.tableLayoutPanel2.SetColumnSpan(this.servo4LabelControl6, 4);
            this.servo4LabelControl6.AttributeId = "ExtraLabel";
            this.servo4LabelControl6.Name = "servo4LabelControl6";
            this.servo4LabelControl6.ParameterFullPath = "MDL#DeviceParameters|CFG#Main|CFG#EEPROM|PRM#ID_PREG_CH1MODE";
            this.servo4LabelControl6.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.servo4LabelControl6.TextPosition = System.Windows.Forms.AnchorStyles.Left;
            // 
            // servo4LabelControl7
            // 
            resources.ApplyResources(this.servo4LabelControl7, "servo4LabelControl7");
            this.servo4LabelControl7.AttributeId = "ShortLabel";
            this.servo4LabelControl7.Name = "servo4LabelControl7";
            this.servo4LabelControl7.ParameterFullPath = "MDL#DeviceParameters|CFG#Main|CFG#EEPROM|PRM#ID_PREG_CH1MODE";
            this.servo4LabelControl7.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.servo4LabelControl7.TextPosition = System.Windows.Forms.AnchorStyles.None;
            // 
            // Servo4ComboControl1
            // 
            resources.ApplyResources(this.Servo4ComboControl1, "Servo4ComboControl1");
            this.Servo4ComboControl1.AttributeId = "Value";
            this.Servo4ComboControl1.ComboBackColor = System.Drawing.Color.Lavender;
            this.Servo4ComboControl1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.Servo4ComboControl1.FormattingEnabled = true;
            this.Servo4ComboControl1.Name = "Servo4ComboControl1";
            this.Servo4ComboControl1.ParameterFullPath = "MDL#DeviceParameters|CFG#Main|CFG#EEPROM|PRM#ID_PREG_CH1SOURCE";
            this.Servo4ComboControl1.SendValueToDevice = false;
            // 
            // servo4SimpleEditControl1
            // 
            resources.ApplyResources(this.servo4SimpleEditControl1, "servo4SimpleEditControl1");
            this.servo4SimpleEditControl1.AttributeId = "Value";
            this.servo4SimpleEditControl1.EditBackColor = System.Drawing.Color.Lavender;
            this.servo4SimpleEditControl1.Name = "servo4SimpleEditControl1";
            this.servo4SimpleEditControl1.ParameterFullPath = "MDL#DeviceParameters|CFG#Main|CFG#EEPROM|PRM#ID_PREG_CH1PA";
            this.servo4SimpleEditControl1.ReadOnly = false;
            this.servo4SimpleEditControl1.UnitAttributeId = "UnitLabel";
            this.servo4SimpleEditControl1.UnitDisplayed = true;
            // 
            // Servo4ComboControl5
            // 
            resources.ApplyResources(this.Servo4ComboControl5, "Servo4ComboControl5");
            this.Servo4ComboControl5.AttributeId = "Value";
            this.Servo4ComboControl5.ComboBackColor = System.Drawing.Color.Lavender;
            this.Servo4ComboControl5.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.Servo4ComboControl5.FormattingEnabled = true;
            this.Servo4ComboControl5.Name = "Servo4ComboControl5";
            this.Servo4ComboControl5.ParameterFullPath = "MDL#DeviceParameters|CFG#Main|CFG#EEPROM|PRM#ID_PREG_CH1MODE";
            this.Servo4ComboControl5.SendValueToDevice = false;
            // 
            // servo4SimpleEditControl2
            // 
            resources.ApplyResources(this.servo4SimpleEditControl2, "servo4SimpleEditControl2");
            this.servo4SimpleEditControl2.AttributeId = "Value";
            this.servo4SimpleEditControl2.EditBackColor = System.Drawing.Color.Lavender;
            this.servo4SimpleEditControl2.Name = "servo4SimpleEditControl2";
            this.servo4SimpleEditControl2.ParameterFullPath = "MDL#DeviceParameters|CFG#Main|CFG#EEPROM|PRM#ID_PREG_CH1PB";
            this.servo4SimpleEditControl2.ReadOnly = false;
            this.servo4SimpleEditControl2.UnitAttributeId = "UnitLabel";
            this.servo4SimpleEditControl2.UnitDisplayed = false;
            // 
            // button1
            // 
            resources.ApplyResources(this.button1, "button1");
            this.button1.Name = "button1";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // button3
            // 
            resources.ApplyResources(this.button3, "button3");
            this.tableLayoutPanel1.SetColumnSpan(this.button3, 2);
            this.button3.Name = "button3";
            this.button3.UseVisualStyleBackColor = true;
            this.button3.Click += new System.EventHandler(this.button3_Click);
            // 
            // TabPanelPositionRegister
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "TabPanelPositionRegister";
            this.PSBackColor.AttributeName = "";
            this.PSBackColor.AttributeType = "";
            this.PSBackColor.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NONE;
            this.PSVisible.AttributeName = "";
            this.PSVisible.AttributeType = "";
            this.PSVisible.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NONE;
            this.PSWidgetIdentifer.AttributeName = "";
            this.PSWidgetIdentifer.AttributeType = "";
            this.PSWidgetIdentifer.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NONE;
            this.tableLayoutPanel1.ResumeLayout(false);
            this.groupBox6.ResumeLayout(false);
            this.tableLayoutPanel7.ResumeLayout(false);
            this.tableLayoutPanel7.PerformLayout();
            this.groupBox5.ResumeLayout(false);
            this.tableLayoutPanel6.ResumeLayout(false);
            this.tableLayoutPanel6.PerformLayout();
            this.groupBox4.ResumeLayout(false);
            this.tableLayoutPanel5.ResumeLayout(false);
            this.tableLayoutPanel5.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.tableLayoutPanel4.ResumeLayout(false);
            this.tableLayoutPanel4.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.tableLayoutPanel3.ResumeLayout(false);
            this.tableLayoutPanel3.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion

		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
		private System.Windows.Forms.GroupBox groupBox6;
		private System.Windows.Forms.GroupBox groupBox5;
		private System.Windows.Forms.GroupBox groupBox4;
		private System.Windows.Forms.GroupBox groupBox3;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel5;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel4;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel7;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel6;
		private LabelControl PositionRegister1label;
		private LabelControl servo4LabelControl8;
		private LabelControl servo4LabelControl12;
		private LabelControl servo4LabelControl11;
		private LabelControl servo4LabelControl10;
		private LabelControl servo4LabelControl1;
		private LabelControl servo4LabelControl2;
		private LabelControl servo4LabelControl3;
		private LabelControl servo4LabelControl4;
		private LabelControl servo4LabelControl5;
		private LabelControl servo4LabelControl6;
		private LabelControl servo4LabelControl7;
		private LabelControl PostionRegister2Label;
		private LabelControl servo4LabelControl16;
		private LabelControl servo4LabelControl17;
		private LabelControl servo4LabelControl13;
		private LabelControl servo4LabelControl14;
		private LabelControl servo4LabelControl15;
		private Button button1;
		private SimpleEditControl servo4SimpleEditControl2;
		private ComboControl Servo4ComboControl3;
		private ComboControl Servo4ComboControl2;
		private ComboControl Servo4ComboControl4;
		private ComboControl Servo4ComboControl1;
		private Button button2;
		private Button button3;
		private SimpleEditControl servo4SimpleEditControl3;
		private SimpleEditControl servo4SimpleEditControl4;
		private SimpleEditControl servo4SimpleEditControl1;
		private ComboControl Servo4ComboControl6;
		private ComboControl Servo4ComboControl5;
	}
}
