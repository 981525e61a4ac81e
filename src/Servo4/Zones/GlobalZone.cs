/*
 * Shows each parameter of one configured group as a read-only display control, one per table row.
 * InitializeFromConf moves itself onto the UI thread and runs the base setup. It then reads the
 * GroupId attribute and looks the group up through commandManager.DriveDevicePM. Finally it sizes
 * parametersLayout to the parameter count and fills it. Destroy undoes this by destroying and
 * removing those controls before calling base.Destroy.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using GUILibraryInterfaces;

using ParametersManager;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Parameters;


using Servo4.OpModes;

using Servo4CommandServices;

using Servo4GraphicControls.Base;
using Servo4GraphicControls.Labels;
using Servo4GraphicControls.Numeric;

namespace Servo4.Zones
{
    /// <summary>
    /// Description of GlobalZone.
    /// </summary>
    public class GlobalZone : CommandZone
    {
        private IContainer components;
        private TableLayoutPanel parametersLayout;
        
        public GlobalZone()
        {
            InitializeComponent();
        }

        public override void Destroy() {
            // Controls are gathered first and removed in a second loop, because removing them from
            // parametersLayout.Controls while enumerating it would change the collection being
            // iterated. The foreach cast requires every child to be a ReadOnlyDisplayControl.
            IList<ReadOnlyDisplayControl> controlList = new List<ReadOnlyDisplayControl>();
            foreach (ReadOnlyDisplayControl rodc in parametersLayout.Controls) {
                rodc.Destroy();
                controlList.Add(rodc);
            }
            foreach (ReadOnlyDisplayControl rodc in controlList) {
                parametersLayout.Controls.Remove(rodc);
            }
            base.Destroy();
        }

        public override void InitializeFromConf(IConfiguration zoneConf, ICommandPanel cmdPanel, ICommandManager cmdManager) {
            // When called off the UI thread, the method re-posts itself with BeginInvoke and
            // returns at once. The caller therefore cannot assume the controls exist when the call
            // returns.
            if (InvokeRequired) {
                BeginInvoke(new Action<IConfiguration, ICommandPanel, ICommandManager>(InitializeFromConf), new object[] { zoneConf, cmdPanel, cmdManager });
                return;
            }
            base.InitializeFromConf(zoneConf, cmdPanel, cmdManager);
            IExtendedAttribute groupId = zoneConf.GetAttribute("GroupId"); // On va chercher l'attribut Attribut ID référencant le groupe à afficher dans la zone
            if (null != groupId) {
                // The key is built as "MDL#DeviceParameters|GRP#" plus the GroupId text. A missing
                // attribute or an unknown group leaves the zone empty.
                IGroup grp = commandManager.DriveDevicePM.GetElement("MDL#DeviceParameters|GRP#" + groupId.AsString()) as IGroup; // On va chercher le groupe référencé par son ID parmi ceux définis dans le conf file
                if (null != grp) {
                    // On traite les paramètres du groupe
                    IList<IParameter> pList = grp.GetParameters(); // On récupère la liste des paramètres du groupe
                    int n = pList.Count;
                    if (n > 0) {
                        // si necessaire on crée des lignes dans le tableLayoutPanel pour accueillir les paramètres
                        parametersLayout.RowCount = n;
                        // The designer already added one 100% row style, so the loop starts at 1
                        // and adds n-1 more. For example, n=4 gives RowCount 4 and four equal 100%
                        // rows. With n=0, RowCount stays at the designer's 1.
                        for (int i = 1; i < n; i++) {
                            parametersLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
                        }
                    }
                    int row = 0;
                    foreach (IParameter p in pList) {
                        ReadOnlyDisplayControl displayControl = new ReadOnlyDisplayControl();
                        // Each control goes into column 0 at the current row before it is
                        // initialized from its parameter.
                        parametersLayout.Controls.Add(displayControl, 0, row);
                        displayControl.InitializeFromParameter(p);
                        displayControl.Margin = new Padding(0, 0, 0, 0);
                        row++;
                    }
                }
            }
        }

        #region Component Designer generated code
        protected override void Dispose(bool disposing) {
            if (disposing && (null != components)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.parametersLayout = new System.Windows.Forms.TableLayoutPanel();
            this.mainArea.SuspendLayout();
            this.SuspendLayout();
            // 
            // mainArea
            // 
            this.mainArea.Controls.Add(this.parametersLayout);
            // 
            // parametersLayout
            // 
            this.parametersLayout.ColumnCount = 1;
            this.parametersLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.parametersLayout.Dock = System.Windows.Forms.DockStyle.Fill;
            this.parametersLayout.Location = new System.Drawing.Point(3, 16);
            this.parametersLayout.Name = "parametersLayout";
            this.parametersLayout.RowCount = 1;
            this.parametersLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.parametersLayout.Size = new System.Drawing.Size(365, 298);
            this.parametersLayout.TabIndex = 3;
            // 
            // GlobalZone
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Name = "GlobalZone";
            this.PSBackColor.AttributeName = "";
            this.PSBackColor.AttributeType = "";
            this.PSBackColor.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.SET_VALUE;
            this.PSVisible.AttributeName = "";
            this.PSVisible.AttributeType = "";
            this.PSVisible.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.SET_VALUE;
            this.PSWidgetIdentifer.AttributeName = "";
            this.PSWidgetIdentifer.AttributeType = "";
            this.PSWidgetIdentifer.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.SET_VALUE;
            this.mainArea.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
