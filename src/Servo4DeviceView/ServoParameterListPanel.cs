using System;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using System.ComponentModel;

using ExtGUILibrary.Controls.Syncfusion.ExtPSTreeView;
using Syncfusion.Windows.Forms.Tools;
using GUILibraryInterfaces.BaseClassContainer;

using RENLAVO.ParametersList.Panel;
using ParametersManager;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;
using RENLAVO.SysDev.Architecture;

using Servo4utils;
using Servo4Debug;


namespace Servo4DeviceView
{
    /// <summary>
    /// Parameter list panel that, on the wizard tab, keeps only the section matching the current
    /// control mode open and locks the control-mode parameter; on other tabs it locks that
    /// parameter only when the drive reference contains LXM28S.
    /// </summary>
    public class ServoParameterListPanel : ParametersListPanel
    {
        #region Constructors & Destructors

        public ServoParameterListPanel()
        {
            InitializeComponent();
        }

        #endregion Constructors & Destructors

        #region IServiceProvider Members

        // Ajout de la sous-page au layout
        public override void BuildLayout(string context)
        {
            // The flag is raised after the base layout is built, so the first visit to the wizard
            // tab always rebuilds its tree, even if the tab was already the current one.
            base.BuildLayout(context);

            // Ecouteur sur la sous-page
            OnNodeSelected += treeview_OnNodeSelected;

            // Initialisation
            wizardTreeviewNeedUpdate = true;
        }

        // Supprime la sous page du layout
        public override void DestroyLayout()
        {
            // Ecouteur sur la sous-page
            OnNodeSelected -= treeview_OnNodeSelected;

            // Sur le DestroyLayout, le Panel est decharge du Layout
            base.DestroyLayout();
        }


        // Evenement selection de node
        private void treeview_OnNodeSelected(ExtPSTreeView trView, TreeNodeAdv selectedNode, GUILibraryInterfaces.BaseClassContainer.IPanelContainer panel)
        {
            // The wizard tab is rebuilt when entering it or when the flag is raised. Control-mode
            // changes made while another tab is shown are picked up on the next entry.
            ExtPSTreeView wizardTreeview = GetTabTreeView(_EXTRADATA_WIZARD_PAGE);

            // Si l'evenement provient de la page d'assistance
            if( trView == wizardTreeview)
            {
                // On doit effectuer le traitement de la page d'assistance, pour mofifier les droits en ecriture/lecture
                // de certains parametres, suivant la grandeur de commande
                // Soit on vient de retourner dans cete page
                // Soit il y a eu mise à jour (changement de controlMode)
                if( (CurrentSelectedTreeView != wizardTreeview) ||  (wizardTreeviewNeedUpdate == true))
                {
                    // The flag is cleared before the update, so a change raised during it is not
                    // lost.
                    wizardTreeviewNeedUpdate = false;
                    UpdateNodeAccordingControlMode();

                    // En accés servo page classique, on desactive la grandeur de commande
                    SetOperatingModeReadOnlyInTheGrid(true);
                }

                // Return here so the model check below cannot unlock the parameter while the
                // wizard tab is shown.
                return;
            }

            // Dans les autres cas de pages
            else
            {
                if( deviceBrick != null)
                {
                    // Pour le LXM28, la grandeur de commande reste en lecture seule

                    SystemDeviceBrick device = deviceBrick.ParentDevice as SystemDeviceBrick;
                    // If the parent is not a SystemDeviceBrick, the lock state is left as it was,
                    // for example still locked from the wizard tab.
                    if ( device != null)
                    {
                        // Recuperation de la reference du produit
                        string deviceID = "Drive";
                        // With deviceID "Drive" this gives
                        // "MDL#Topology|CFG#System_Current|CFG#Drive_Current|PRM#Drive_Identification|ATB#Drive_Reference".
                        string refProductDeviceParam = "MDL#Topology|CFG#System_Current|CFG#" + deviceID + "_Current|PRM#" + deviceID + "_Identification|ATB#" + deviceID + "_Reference";
                        IAttribute refProductDeviceAttribute = device.ParametersManager.GetAttribute(refProductDeviceParam);
                        // This assumes the attribute exists and is a StringAttribute. Otherwise
                        // the cast or the Value access throws, and a null Value makes Match throw.
                        string refProduct = ((StringAttribute)refProductDeviceAttribute).Value;

                        // The pattern is not anchored and \s* can match nothing, so any reference
                        // that contains "LXM28S" anywhere matches.
                        Regex rx28 = new Regex(@"LXM28S\s*");
                        System.Text.RegularExpressions.Match m28 = rx28.Match(refProduct);
                        if( m28.Success)
                        {
                            SetOperatingModeReadOnlyInTheGrid(true);
                            return;
                        }
                        else
                        {
                            SetOperatingModeReadOnlyInTheGrid(false);
                        }
                    }
                }
                else
                {
                    SetOperatingModeReadOnlyInTheGrid(false);
                }
            }
        }

        // Positionne la grandeur de commande en read only dans le grid
        private void SetOperatingModeReadOnlyInTheGrid(bool bReadOnly)
        {
            DebugOutput.WriteInfo("SetOperatingModeReadOnlyInTheGrid(bReadOnly=" + bReadOnly + ")");

            // When either property is missing, this does nothing.
            if( (operatingModeReadOnlyPPT != null) && (operatingModeWriteLevelPPT != null))
            {
                if( bReadOnly == true)
                {
                    // ReadOnly and WriteLevel are always written as a pair: locked is true and 0,
                    // unlocked is false and 1.
                    operatingModeReadOnlyPPT.ChangeFrom(this, true);
                    operatingModeWriteLevelPPT.ChangeFrom(this, 0);
                }
                else
                {
                    operatingModeReadOnlyPPT.ChangeFrom(this, false);
                    operatingModeWriteLevelPPT.ChangeFrom(this, 1);
                }
            }
        }

        #endregion

        #region IMessageReceiver Members

        // Permet de copier les objets de la Framework vers le device view
        public override void SetPropertyValue(string propertyName, object propertyValue)
        {
            // Invoke blocks until the UI thread has run the call. The delegate calls this method
            // again on the UI thread, where the rest then runs.
            if (InvokeRequired)
            {
                MethodInvoker del = delegate { this.SetPropertyValue(propertyName, propertyValue); };
                Invoke(del);
                return;
            }

            base.SetPropertyValue(propertyName, propertyValue);

            switch (propertyName)
            {
                case _KERNEL:
                    break;

                // (Re)Enregistrement dans la framework
                case "REGISTER_CLIENT":
                    // Only a "DEV#Drive" registration looks up the attribute; it replaces the
                    // handler on the attribute held, and the other devices' registrations leave it.
                    if(( kernel != null) && ( propertyValue != null) && (((object[])propertyValue)[0] != null) && ((object[])propertyValue)[0].Equals("DEV#Drive"))
                    {
                        if( controlModeAttribute != null)
                        {
                            controlModeAttribute.ValueChanged -= new IAttributeValueChangedHandler(OnControlModeAttributeChanged);
                        }
                        // Optionnelle, sera nulle si le device ne la possède pas
                        deviceBrick = kernel.ElementsProvider.GetElement(kernel.DomainId + "#DEV#Drive#DeviceModule.DD.Device") as DeviceBrick;
                        if( deviceBrick != null)
                        {
                           controlModeAttribute = deviceBrick.ParametersManager.GetElement("MDL#DeviceParameters|CFG#Main|CFG#EEPROM|PRM#ID_P1_01_AB|ATB#Value") as IAttribute;
                            if( controlModeAttribute != null)
                            {
                                operatingModeReadOnlyPPT = controlModeAttribute.GetChild("PPT#ReadOnly") as BooleanAttribute;
                                operatingModeWriteLevelPPT = controlModeAttribute.GetChild("PPT#WriteLevel") as Int16Attribute;
                                controlModeAttribute.ValueChanged += new IAttributeValueChangedHandler(OnControlModeAttributeChanged);

                                // Apply the current control mode at once rather than waiting for
                                // the first change.
                                OnControlModeAttributeChanged(this, controlModeAttribute);
                            }
                            else
                            {
                                DebugOutput.WriteError("ParametersList:SetPropertyValue: MDL#DeviceParameters|CFG#Main|CFG#EEPROM|PRM#ID_P1_01_AB|ATB#Value Not Found");
                            }
                        }
                        else
                        {
                            DebugOutput.WriteError("ParametersList:SetPropertyValue: device brick Not Found");
                        }
                    }
                    break;

                // Desenregistrement dans la framework
                case "UNREGISTER_CLIENT":
                    // After clearing, lock changes do nothing and tree updates only log, until the
                    // next Drive registration.
                    if( (propertyValue != null) && (((object[])propertyValue)[0].Equals("DEV#Drive") == true) && ( controlModeAttribute != null))
                    {
                        controlModeAttribute.ValueChanged -= new IAttributeValueChangedHandler(OnControlModeAttributeChanged);
                        controlModeAttribute = null;
                        operatingModeWriteLevelPPT = null;
                        operatingModeReadOnlyPPT = null;
                        deviceBrick = null;
                    }
                    break;

                // Selection de panel next panel
                case "UPDATE_CURRENT_SELECTED_PANEL":
                    break;
            }
        }

        // Mise à jour de l'arbre suivant le reglage du mode de commande servo
        // Cherche le node dont le tag correspond au mode de commande
        // et le considère comme étant le mode actif pour l'application
        private void UpdateNodeAccordingControlMode()
        {
            // When called from another thread, it re-runs itself on the UI thread and waits for it
            // to finish.
            if( InvokeRequired)
            {
                MethodInvoker del = new MethodInvoker(UpdateNodeAccordingControlMode);
                Invoke(del);
            }
            else
            {
                if( controlModeAttribute != null)
                {
                    ExtPSTreeView wizardTreeview = GetTabTreeView(_EXTRADATA_WIZARD_PAGE);
                    if( wizardTreeview != null)
                    {
                        // Premierement on selectionne le premier enfant du node en question
                        string nodeIdToSelect = string.Format(_EXTRADATA_NODE, controlModeAttribute.AsObject());
                        // The id is the control-mode value as two uppercase hex digits; a value of
                        // 3 gives "ParametersList.WIZARD.0X03". The value must be integral for the
                        // X2 format, and tags are matched by prefix. A first child is selected
                        // only if the matching node is still collapsed.
                        IterateAllNodesOfTreeview(wizardTreeview, nodeIdToSelect, delegate(TreeNodeAdv node) { if(node.FirstNode != null) { wizardTreeview.SelectNode(node.FirstNode); } }, null, null);

                        // Puis, on deplie le node concerne, on replie les autres et on desactive les nodes
                        wizardTreeview.SuspendExpandRecalculate = true;
                        // Redraw is batched until EndUpdate.
                        wizardTreeview.BeginUpdate();
                        // The third action runs last on every node, so EnableNode(node, false) is
                        // the final call on each second-level node, the matching one included.
                        IterateAllNodesOfTreeview(wizardTreeview, nodeIdToSelect, delegate(TreeNodeAdv node) { wizardTreeview.EnableNode(node, true); node.Expanded = true; wizardTreeview.Expand(node.Text); },
                                                                                  delegate(TreeNodeAdv node) { wizardTreeview.EnableNode(node, true); node.Expanded = false; },
                                                                                  delegate(TreeNodeAdv node) { wizardTreeview.EnableNode(node, false); });
                        wizardTreeview.EndUpdate();
                    }
                    else
                    {
                        DebugOutput.WriteDebug("ServoParameterListPanel.UpdateNodeAccordingControlMode : Wizard tab doesn't exist.");
                    }
                }
                else
                {
                    DebugOutput.WriteDebug("ServoParameterListPanel.UpdateNodeAccordingControlMode : Can't update the treeview, because controlModeAttribute is null");
                }
            }
        }

        // Parcours les nodes d'un treeview
        // delegate 1 et 2 : Action appliquée sur le node concernant nodeIdToSelect ou sur les autres nodes
        // delegate 3      : Action appliquée sur tous les nodes
        private delegate void nodeActionDelegate(TreeNodeAdv treeviewNode);
        private void IterateAllNodesOfTreeview(ExtPSTreeView treeview, string nodeIdToSelect, nodeActionDelegate nodeToSelectAction, nodeActionDelegate nodeToUnselectAction, nodeActionDelegate allNodesAction)
        {
            // Only the top-level nodes' direct children are visited; deeper nodes are never
            // touched.
            foreach (TreeNodeAdv divNode in treeview.Nodes)
            {
                foreach (TreeNodeAdv node in divNode.Nodes)
                {
                    string id = node.Tag as string;

                    // Retrouve le bon node à l'aide de l'id dans le tag
                    if (!string.IsNullOrEmpty(id) && id.StartsWith(nodeIdToSelect))
                    {
                        // The select action runs only on collapsed matches, and the unselect
                        // action only on expanded non-matches. Nodes already in the target state
                        // are skipped.
                        if (node.Expanded == false)
                        {
                            if (nodeToSelectAction != null)
                            {
                                nodeToSelectAction(node);
                            }
                        }
                    }
                    else
                    {
                        if (node.Expanded == true)
                        {
                            if (nodeToUnselectAction != null)
                            {
                               nodeToUnselectAction(node);
                            }
                        }
                    }
                    if (allNodesAction != null)
                    {
                        allNodesAction(node);
                    }
                }
            }
        }

        // Event lorsque la voie de controle à changé
        private void OnControlModeAttributeChanged(object sender, IAttribute attribute)
        {
            // Mise à jour de l'affichage que si la page d'assistance est sélectionnée
            if (CurrentSelectedTreeView == GetTabTreeView(_EXTRADATA_WIZARD_PAGE))
            {
                // While another tab is shown, the update waits until the wizard tab is entered.
                UpdateNodeAccordingControlMode();
            }
        }

        #endregion

        #region Overrided Methods

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion Overrided Methods

        #region Private Methods

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = AutoScaleMode.Font;
        }

        #endregion Private Methods

        #region Private fields

        private const String _KERNEL = "KERNEL";

        private const String _EXTRADATA_WIZARD_PAGE = "Tab.WIZARD";
        // Id du node enfant de la page d'assistance qu'il faut garder accessible en fonction de la grandeur de commande
        private const String _EXTRADATA_NODE = "ParametersList.WIZARD.0X{0:X2}";

        private IAttribute controlModeAttribute;

        // Device brick du drive
        private IDeviceBrick deviceBrick;

        // Indique que l'arbre de la page d'assistance doit etre mis à jour suivant le nouveau controlMode
        private bool wizardTreeviewNeedUpdate;

        // Propriete de mise en Read Only de la Grandeur de commande
        private BooleanAttribute operatingModeReadOnlyPPT;

        // Propriete du level d'écriture de la Grandeur de commande
        private Int16Attribute operatingModeWriteLevelPPT;

        // Required designer variable.
        private IContainer components = null;

        #endregion Private fields
    }
}
