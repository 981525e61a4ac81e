/*
 * Shows a status strip made of four controls in one row: an icon, a text label, a gradient line
 * and an optional right-hand image, all driven by attributes of the Environment parameter model.
 * BuildLayout finds the first parameters-manager brick that has that model, keeps four attributes,
 * subscribes to their ValueChanged events and pushes their current values into the controls.
 * DestroyLayout removes those subscriptions. Each setter and handler checks InvokeRequired and,
 * when it is off the control's thread, reposts itself through BeginInvoke before it touches any
 * control. The isSynchronized flag, set by the synchronization handler, decides which of the two
 * label attributes may change the text.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ArchitectureLayer.Architecture;
using DeviceViewSynchronizationStatusPanel.Properties;
using GUILibrary.Controls.Syncfusion;
using GUILibraryInterfaces.Common;
using GUILibraryInterfaces.FunctionalPanel;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Attributes.Enum;
using ParametersManager.Valorizations.Model;

namespace DeviceViewSynchronizationStatusPanel
{
    public class SynchronizationStatusPanel : FunctionalPanel
    {
        private const string _KERNEL = "KERNEL";

        private const string _ENVIRONMENT_MODELID = "Environment";

        /// <summary>
        /// Attribute path segments are joined by '|', and each segment carries a kind prefix such
        /// as MDL, CFG, PRM or ATB. The three paths that follow name sibling attributes of the same
        /// Synchronized parameter.
        /// </summary>
        private const string _SYNCHRONIZATION_ATTR_PATH = "MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#Synchronized|ATB#value";

        private const string _SYNCHRONIZED_LABEL_ATTR_PATH = "MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#Synchronized|ATB#synchronizedLabel";

        private const string _NON_SYNCHRONIZED_LABEL_ATTR_PATH = "MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#Synchronized|ATB#nonSynchronizedLabel";

        private const string _RIGHT_ICON_ATTR_PATH = "MDL#Environment|CFG#DTMSynchroBar|PRM#Right_Area|ATB#icon.Path";

        /// <summary>
        /// These delegate types let BeginInvoke re-call the matching method with the same arguments
        /// on the control's thread.
        /// </summary>
        private delegate void InvokeSetColors(Color mainColor, Color darkColor);

        private delegate void InvokeSetText(string synchronizationText);

        private delegate void InvokeSetBitmap(Bitmap bmp);

        private delegate void InvokeOnSynchronizedChanged(object sender, IAttribute attribute);

        private delegate void InvokeOnRightAreaBitmapPathChanged(object sender, IAttribute attribute);

        /// <summary>
        /// Each pair is a light and a dark color, used as the two ends of the vertical gradient
        /// drawn on synchronizationLine for one state.
        /// </summary>
        private readonly Color notSynchronizedMainColor = Color.FromArgb(147, 198, 227);

        private readonly Color notSynchronizedDarkColor = Color.FromArgb(0, 153, 203);

        private readonly Color synchronizedMainColor = Color.FromArgb(255, 205, 122);

        private readonly Color synchronizedDarkColor = Color.FromArgb(254, 159, 65);

        /// <summary>
        /// Only OnSynchronizationChanged writes this flag, and it stays false until a value of 1 is
        /// seen. The label handlers read it to ignore text changes for the state that is not shown.
        /// </summary>
        private bool isSynchronized;

        /// <summary>
        /// These hold the colors last chosen by OnSynchronizationChanged, so an enum value other
        /// than 0 or 1 reapplies whatever colors were set before.
        /// </summary>
        private Color mainColor;

        private Color darkColor;

        private IAttribute synchronizedAttr;

        private IAttribute synchronizedLabelAttr;

        private IAttribute nonSynchronizedLabelAttr;

        private IAttribute rightAreaBitmapPathAttr;

        private TableLayoutPanel tableLayoutPanel;

        private PSGradientLabel synchronizationBitmap;

        private PSGridBagLayout gridBagLayout;

        private PSGradientLabel synchronizationLine;

        private PSGradientLabel synchronizationLabel;

        private PSGradientLabel rightBitmap;

        private IContainer components;

        public SynchronizationStatusPanel()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The table places its four controls in columns 0 to 3 of row 0. Sizes and constraints
        /// come from the resources of this type, and some explicit MinimumSize values are set after
        /// them.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(SynchronizationStatusPanel));
            tableLayoutPanel = new TableLayoutPanel();
            synchronizationBitmap = new PSGradientLabel();
            synchronizationLabel = new PSGradientLabel();
            synchronizationLine = new PSGradientLabel();
            rightBitmap = new PSGradientLabel();
            gridBagLayout = new PSGridBagLayout(components);
            tableLayoutPanel.SuspendLayout();
            ((ISupportInitialize)gridBagLayout).BeginInit();
            SuspendLayout();
            // 
            // tableLayoutPanel
            // 
            tableLayoutPanel.BackColor = Color.Transparent;
            resources.ApplyResources(tableLayoutPanel, "tableLayoutPanel");
            tableLayoutPanel.Controls.Add(synchronizationBitmap, 0, 0);
            tableLayoutPanel.Controls.Add(synchronizationLabel, 1, 0);
            tableLayoutPanel.Controls.Add(synchronizationLine, 2, 0);
            tableLayoutPanel.Controls.Add(rightBitmap, 3, 0);
            tableLayoutPanel.Name = "tableLayoutPanel";
            // 
            // synchronizationBitmap
            // 
            resources.ApplyResources(synchronizationBitmap, "synchronizationBitmap");
            synchronizationBitmap.BackgroundColor = new Syncfusion.Drawing.BrushInfo(Color.Transparent);
            synchronizationBitmap.BorderSides = Border3DSide.Middle;
            synchronizationBitmap.BorderStyle = Border3DStyle.Adjust;
            synchronizationBitmap.Cursor = Cursors.Arrow;
            gridBagLayout.SetMinimumSize(synchronizationBitmap, (Size)resources.GetObject("synchronizationBitmap.MinimumSize"));
            synchronizationBitmap.MinimumSize = new Size(24, 10);
            synchronizationBitmap.Name = "synchronizationBitmap";
            gridBagLayout.SetPreferredSize(synchronizationBitmap, (Size)resources.GetObject("synchronizationBitmap.PreferredSize"));
            // 
            // synchronizationLabel
            // 
            resources.ApplyResources(synchronizationLabel, "synchronizationLabel");
            synchronizationLabel.BackgroundColor = new Syncfusion.Drawing.BrushInfo(Color.Transparent);
            synchronizationLabel.BorderSides = Border3DSide.Left | Border3DSide.Top | Border3DSide.Right | Border3DSide.Bottom;
            synchronizationLabel.BorderStyle = Border3DStyle.Adjust;
            gridBagLayout.SetMinimumSize(synchronizationLabel, (Size)resources.GetObject("synchronizationLabel.MinimumSize"));
            synchronizationLabel.MinimumSize = new Size(2, 10);
            synchronizationLabel.Name = "synchronizationLabel";
            gridBagLayout.SetPreferredSize(synchronizationLabel, (Size)resources.GetObject("synchronizationLabel.PreferredSize"));
            // 
            // synchronizationLine
            // 
            resources.ApplyResources(synchronizationLine, "synchronizationLine");
            synchronizationLine.BackgroundColor = new Syncfusion.Drawing.BrushInfo(Syncfusion.Drawing.GradientStyle.ForwardDiagonal, Color.FromArgb(237, 240, 247), SystemColors.ActiveCaptionText);
            synchronizationLine.BorderSides = Border3DSide.Middle;
            synchronizationLine.BorderStyle = Border3DStyle.Adjust;
            gridBagLayout.SetConstraints(synchronizationLine, (Syncfusion.Windows.Forms.Tools.GridBagConstraints)resources.GetObject("synchronizationLine.Constraints"));
            synchronizationLine.MaximumSize = new Size(0, 10);
            gridBagLayout.SetMinimumSize(synchronizationLine, (Size)resources.GetObject("synchronizationLine.MinimumSize"));
            synchronizationLine.MinimumSize = new Size(586, 10);
            synchronizationLine.Name = "synchronizationLine";
            gridBagLayout.SetPreferredSize(synchronizationLine, (Size)resources.GetObject("synchronizationLine.PreferredSize"));
            // 
            // rightBitmap
            // 
            resources.ApplyResources(rightBitmap, "rightBitmap");
            rightBitmap.BackgroundColor = new Syncfusion.Drawing.BrushInfo(Color.Transparent);
            rightBitmap.BorderSides = Border3DSide.Middle;
            rightBitmap.BorderStyle = Border3DStyle.Adjust;
            rightBitmap.Cursor = Cursors.Arrow;
            gridBagLayout.SetMinimumSize(rightBitmap, (Size)resources.GetObject("rightBitmap.MinimumSize"));
            rightBitmap.Name = "rightBitmap";
            gridBagLayout.SetPreferredSize(rightBitmap, (Size)resources.GetObject("rightBitmap.PreferredSize"));
            // 
            // gridBagLayout
            // 
            gridBagLayout.ContainerControl = tableLayoutPanel;
            // 
            // SynchronizationStatusPanel
            // 
            resources.ApplyResources(this, "$this");
            BackColor = SystemColors.Control;
            Controls.Add(tableLayoutPanel);
            MinimumSize = new Size(0, 26);
            Name = "SynchronizationStatusPanel";
            base.PSBackColor.AttributeName = "";
            base.PSBackColor.AttributeType = "";
            base.PSBackColor.Operation = default(GUILibraryInterfaces.Common.PropertyModel.OperationValue);
            base.PSVisible.AttributeName = "";
            base.PSVisible.AttributeType = "";
            base.PSVisible.Operation = default(GUILibraryInterfaces.Common.PropertyModel.OperationValue);
            base.PSWidgetIdentifer.AttributeName = "";
            base.PSWidgetIdentifer.AttributeType = "";
            base.PSWidgetIdentifer.Operation = default(GUILibraryInterfaces.Common.PropertyModel.OperationValue);
            tableLayoutPanel.ResumeLayout(false);
            tableLayoutPanel.PerformLayout();
            ((ISupportInitialize)gridBagLayout).EndInit();
            ResumeLayout(false);
        }

        /// <summary>
        /// Each call subscribes its handlers again, so it relies on DestroyLayout being called
        /// between two builds.
        /// </summary>
        public override void BuildLayout(string context)
        {
            base.BuildLayout(context);
            // Without a kernel property, nothing is subscribed and the controls keep their
            // designer state.
            kernel = (IKernel)GetPropertyValue(_KERNEL);
            if (kernel != null)
            {
                IList<ParametersManagerBrick> elements = kernel.ElementsProvider.GetElements<ParametersManagerBrick>();
                foreach (ParametersManagerBrick item in elements)
                {
                    IModel model = item.parameterManagerPort.GetModel(_ENVIRONMENT_MODELID);
                    if (model != null)
                    {
                        // Both label attributes are fetched before the synchronization attribute,
                        // so the first OnSynchronizationChanged call below can already read the
                        // right label text.
                        synchronizedLabelAttr = item.parameterManagerPort.GetAttribute(_SYNCHRONIZED_LABEL_ATTR_PATH);
                        nonSynchronizedLabelAttr = item.parameterManagerPort.GetAttribute(_NON_SYNCHRONIZED_LABEL_ATTR_PATH);
                        if (synchronizedLabelAttr != null)
                        {
                            synchronizedLabelAttr.ValueChanged += OnSynchronizedLabelChanged;
                        }
                        if (nonSynchronizedLabelAttr != null)
                        {
                            nonSynchronizedLabelAttr.ValueChanged += OnNonSynchronizedLabelChanged;
                        }
                        synchronizedAttr = item.parameterManagerPort.GetAttribute(_SYNCHRONIZATION_ATTR_PATH);
                        if (synchronizedAttr != null)
                        {
                            synchronizedAttr.ValueChanged += OnSynchronizationChanged;
                            // This direct call applies the current state at once instead of
                            // waiting for the first change event.
                            OnSynchronizationChanged(this, synchronizedAttr);
                        }
                        rightAreaBitmapPathAttr = item.parameterManagerPort.GetAttribute(_RIGHT_ICON_ATTR_PATH);
                        if (rightAreaBitmapPathAttr != null)
                        {
                            rightAreaBitmapPathAttr.ValueChanged += OnRightAreaBitmapPathChanged;
                            OnRightAreaBitmapPathChanged(this, rightAreaBitmapPathAttr);
                        }
                        // Only the first brick that exposes the Environment model is used, and any
                        // later bricks are skipped.
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Each stored attribute that is not null has its handler removed, which stops further
        /// events from reaching this panel.
        /// </summary>
        public override void DestroyLayout()
        {
            if (synchronizedLabelAttr != null)
            {
                synchronizedLabelAttr.ValueChanged -= OnSynchronizedLabelChanged;
                synchronizedLabelAttr = null;
            }
            if (nonSynchronizedLabelAttr != null)
            {
                nonSynchronizedLabelAttr.ValueChanged -= OnNonSynchronizedLabelChanged;
                nonSynchronizedLabelAttr = null;
            }
            if (synchronizedAttr != null)
            {
                synchronizedAttr.ValueChanged -= OnSynchronizationChanged;
                synchronizedAttr = null;
            }
            if (rightAreaBitmapPathAttr != null)
            {
                rightAreaBitmapPathAttr.ValueChanged -= OnRightAreaBitmapPathChanged;
            }
        }

        /// <summary>
        /// Repaints the line as a vertical gradient from mainColor down to darkColor.
        /// </summary>
        public void SetColors(Color mainColor, Color darkColor)
        {
            if (base.InvokeRequired)
            {
                InvokeSetColors method = SetColors;
                object[] args = new object[2] { mainColor, darkColor };
                // BeginInvoke does not wait for the call to finish, so the repaint may happen
                // after this method returns.
                BeginInvoke(method, args);
            }
            else
            {
                synchronizationLine.BackgroundColor = new Syncfusion.Drawing.BrushInfo(Syncfusion.Drawing.GradientStyle.Vertical, mainColor, darkColor);
            }
        }

        /// <summary>
        /// A null text is dropped on the control's thread, so the label keeps its previous text.
        /// </summary>
        public void SetText(string synchronizationText)
        {
            if (base.InvokeRequired)
            {
                InvokeSetText method = SetText;
                object[] args = new object[1] { synchronizationText };
                BeginInvoke(method, args);
            }
            else if (synchronizationText != null)
            {
                synchronizationLabel.Text = synchronizationText;
            }
        }

        /// <summary>
        /// A null bitmap is ignored, so an unknown synchronization value leaves the previous icon
        /// in place.
        /// </summary>
        public void SetBitmap(Bitmap bmp)
        {
            if (base.InvokeRequired)
            {
                InvokeSetBitmap method = SetBitmap;
                object[] args = new object[1] { bmp };
                BeginInvoke(method, args);
            }
            else if (bmp != null)
            {
                synchronizationBitmap.Image = bmp;
            }
        }

        private void OnSynchronizedLabelChanged(object sender, IAttribute attribute)
        {
            if (base.InvokeRequired)
            {
                InvokeOnSynchronizedChanged method = OnSynchronizedLabelChanged;
                object[] args = new object[2] { sender, attribute };
                BeginInvoke(method, args);
            }
            else if (attribute != null && isSynchronized)
            {
                // The text changes only while the panel is in the synchronized state.
                // OnNonSynchronizedLabelChanged is the mirror of this for the other state.
                SetText(attribute.AsString());
            }
        }

        private void OnNonSynchronizedLabelChanged(object sender, IAttribute attribute)
        {
            if (base.InvokeRequired)
            {
                InvokeOnSynchronizedChanged method = OnNonSynchronizedLabelChanged;
                object[] args = new object[2] { sender, attribute };
                BeginInvoke(method, args);
            }
            else if (attribute != null && !isSynchronized)
            {
                SetText(attribute.AsString());
            }
        }

        /// <summary>
        /// Maps the enum value to a state: 0 gives the non-synchronized colors, icon and label, and
        /// 1 gives the synchronized ones.
        /// </summary>
        private void OnSynchronizationChanged(object sender, IAttribute attribute)
        {
            if (base.InvokeRequired)
            {
                InvokeOnSynchronizedChanged method = OnSynchronizationChanged;
                object[] args = new object[2] { sender, attribute };
                BeginInvoke(method, args);
            }
            else
            {
                // An attribute that is not an EnumAttribute<uint> leaves bitmap and labelAttribute
                // null and the colors unchanged.
                EnumAttribute<uint> enumAttribute = attribute as EnumAttribute<uint>;
                Bitmap bitmap = null;
                IAttribute labelAttribute = null;
                if (enumAttribute != null)
                {
                    // Any other value, for example 2, changes neither the flag, the colors, the
                    // icon nor the text.
                    if ((uint)enumAttribute.AsObject() == 0)
                    {
                        isSynchronized = false;
                        mainColor = notSynchronizedMainColor;
                        darkColor = notSynchronizedDarkColor;
                        bitmap = Resources.DataNonSynchronized;
                        labelAttribute = nonSynchronizedLabelAttr;
                    }
                    else if ((uint)enumAttribute.AsObject() == 1)
                    {
                        isSynchronized = true;
                        mainColor = synchronizedMainColor;
                        darkColor = synchronizedDarkColor;
                        bitmap = Resources.DataSynchronized;
                        labelAttribute = synchronizedLabelAttr;
                    }
                }
                // The line is repainted with the stored colors even when the value matched neither
                // case.
                SetColors(mainColor, darkColor);
                SetBitmap(bitmap);
                if (labelAttribute != null)
                {
                    SetText(labelAttribute.AsString());
                }
            }
        }

        /// <summary>
        /// Loads the right-hand image from the file path held by the attribute. The control's width
        /// is set to 26 when an image loads and to 0 when none does, which hides the column.
        /// </summary>
        private void OnRightAreaBitmapPathChanged(object sender, IAttribute attribute)
        {
            if (base.InvokeRequired)
            {
                InvokeOnRightAreaBitmapPathChanged method = OnRightAreaBitmapPathChanged;
                object[] args = new object[2] { sender, attribute };
                BeginInvoke(method, args);
            }
            else if (attribute != null)
            {
                string text = attribute.AsString();
                // An empty or null path clears the image and collapses the column without touching
                // the disk.
                if (string.IsNullOrEmpty(text))
                {
                    rightBitmap.Image = null;
                    rightBitmap.Width = 0;
                    return;
                }
                Bitmap bitmap = null;
                try
                {
                    // Backslashes become the platform's directory separator, so a path such as
                    // "icons\\a.png" is also found where the separator is '/'.
                    bitmap = new Bitmap(text.Replace('\\', System.IO.Path.DirectorySeparatorChar));
                }
                catch
                {
                }
                // A file that Bitmap cannot load is tried again as an Icon, and the icon is
                // converted to a bitmap.
                if (bitmap == null)
                {
                    try
                    {
                        Icon icon = new Icon(text.Replace('\\', System.IO.Path.DirectorySeparatorChar));
                        if (icon != null)
                        {
                            bitmap = icon.ToBitmap();
                        }
                    }
                    catch
                    {
                    }
                }
                // When both attempts fail, the exceptions are swallowed and the column is
                // collapsed the same way as for an empty path.
                if (bitmap == null)
                {
                    rightBitmap.Image = null;
                    rightBitmap.Width = 0;
                }
                else
                {
                    rightBitmap.Image = bitmap;
                    rightBitmap.Width = 26;
                }
            }
        }
    }
}
