/*
 * Shows one toolbar button per representation mode, keeps each button's tooltip and image in step
 * with two attributes, and reports user clicks through OnRepresentationModeSelected.
 * AddRepresentationMode creates a disabled, unchecked button, maps both attributes to it and
 * subscribes to their ValueChanged. OnAttributeChanged then writes the attribute's string to the
 * tooltip or loads an image file from BitmapsFolderPath. Buttons are kept by representation id,
 * and the remove, select and availability methods index that map directly, so an id must have been
 * added first. Each public mutator, and the attribute handler, re-posts itself to the UI thread
 * with BeginInvoke when called from another thread, so such calls run later, in posting order.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Syncfusion.Windows.Forms;
using Syncfusion.Windows.Forms.Tools;
using Syncfusion.Windows.Forms.Grid;
using System.IO;
using ParametersManager.Valorizations.Attributes;

namespace RENLAVO.ParametersList.Panel
{
	/// <summary>
	/// Description résumée de RepresentationModePanel.
	/// </summary>
	public partial class RepresentationModePanel : System.Windows.Forms.UserControl
	{
	    #region Constructeur

		/// <summary>
		/// Constructeur.
		/// </summary>
		public RepresentationModePanel()
		{
			//
			// Requis pour la prise en charge du Concepteur Windows Forms
			//
			InitializeComponent();
		}

		#endregion

        #region Delegates
        /// <summary>
        /// Each private delegate matches one method's signature so that method can hand itself to
        /// BeginInvoke and run again on the UI thread.
        /// </summary>
        private delegate void InvokeOnAttributeChanged(object sender, IAttribute attribute);
        private delegate void InvokeUpdateButtonsSelection(ToolStripButton selectedButton);
        private delegate void InvokeAddRepresentationMode(string representationId, IExtendedAttribute labelAttr, IExtendedAttribute iconAttr);
        private delegate void InvokeRemoveRepresentationMode(string representationId);
        private delegate void InvokeSetCurrentRepresentationMode(string represModeId);
        private delegate void InvokeSetCurrentRepresentationModeAvailabilty(Dictionary<string, bool> reprModesAvailability);
        /// <summary>
        /// Raised only after a user click, never by SetCurrentRepresentationMode. It passes the
        /// button's Name, which is the id given to AddRepresentationMode.
        /// </summary>
        public delegate void OnRepresentationModeSelectedHandler(Object sender, EventArgs e, string representationModeId);
        public event OnRepresentationModeSelectedHandler OnRepresentationModeSelected;
        #endregion

        #region Private members
        /// <summary>
        /// Maps representation id to its button. Dictionary.Add throws ArgumentException on a
        /// duplicate id, and the indexer throws KeyNotFoundException on an unknown one.
        /// </summary>
        Dictionary<string, ToolStripButton> representationButtons = new Dictionary<string, ToolStripButton>();
        /// <summary>
        /// Maps each attribute to the button it drives and the property it sets ("ToolTip" or
        /// "Bitmap"), so each button has two entries. Because the attribute is the key, one
        /// attribute instance cannot serve two buttons or both roles; Add would throw.
        /// </summary>
        Dictionary<IAttribute, KeyValuePair<ToolStripButton, string>> attributesControlsDictionary = new Dictionary<IAttribute, KeyValuePair<ToolStripButton, string>>();

        /// <summary>
        /// Set on every click and by SetCurrentRepresentationMode with a non-null id. Passing null
        /// leaves it unchanged.
        /// </summary>
        string currentRepresentationModeId;
        /// <summary>
        /// Folder prefix for icon file names. It is read at each icon change, so it should be set
        /// before AddRepresentationMode for the first icon to load.
        /// </summary>
        private string bitmapsFolderPath;
        #endregion

        #region Public members
        public string BitmapsFolderPath
        {
            get { return bitmapsFolderPath; }
            set { bitmapsFolderPath = value; }
        }
        #endregion

        #region Private methods

        /// <summary>
        /// Actualise la liste des boutons, en passant le bouton sélectionné à actif, et les autres à inactif.
        /// </summary>
        /// <param name="selectedButton"></param>
        private void UpdateButtonsSelection(ToolStripButton selectedButton)
        {
            // When called off the UI thread, the call is queued and returns at once.
            if (InvokeRequired)
            {
                BeginInvoke(new InvokeUpdateButtonsSelection(UpdateButtonsSelection), new Object[] {selectedButton});
                return;
            }

            // Unchecks every registered button first, so at most one stays checked. A null
            // selectedButton leaves all of them unchecked.
            foreach (ToolStripButton button in representationButtons.Values)
            {
                button.Checked = false;
                button.CheckState = CheckState.Unchecked;
            }
            if (selectedButton != null)
            {
                selectedButton.Checked = true;
                selectedButton.CheckState = CheckState.Checked;
            }
        }


        #endregion

        #region Public methods

        /// <summary>
        /// Libère les ressources liées à l'affichage, et les attributs effectifs de valorisation. Dans le cas où la page n'est plus utilisée.
        /// </summary>
        public void Release()
        {
            // Empties the id map, then unsubscribes every attribute before clearing the attribute
            // map, so later value changes no longer reach this panel.
            representationButtons.Clear();

            foreach (IAttribute attr in attributesControlsDictionary.Keys)
            {
                attr.ValueChanged -= OnAttributeChanged;
            }
            attributesControlsDictionary.Clear();
        }

        /// <summary>
        /// Ajoute un type de vue à afficher.
        /// </summary>
        /// <param name="representationId">Identifiant du type de vue.</param>
        /// <param name="labelAttr">Attribut donnant l'info-bulle du bouton.</param>
        /// <param name="iconAttr">Attribut donnant le nom du fichier d'icone du bouton.</param>
        public void AddRepresentationMode(string representationId, IExtendedAttribute labelAttr, IExtendedAttribute iconAttr)
        {
            // When called from a worker thread, the button only exists once the UI thread handles
            // the queued call.
            if (InvokeRequired)
            {
                BeginInvoke(new InvokeAddRepresentationMode(AddRepresentationMode), new Object[] {representationId, labelAttr, iconAttr});
                return;
            }

            // The button starts disabled and unchecked. SetCurrentRepresentationModeAvailabilty
            // enables it and SetCurrentRepresentationMode checks it.
            ToolStripButton buttonNewRepresentation = new ToolStripButton();
            // The Name carries the id back to ButtonRepresentationMode_OnClick.
            buttonNewRepresentation.Name = representationId;
            buttonNewRepresentation.Size = new System.Drawing.Size(33, 33);
            buttonNewRepresentation.Enabled = false;
            buttonNewRepresentation.Checked = false;
            buttonNewRepresentation.CheckState = CheckState.Unchecked;
            buttonNewRepresentation.Margin = new Padding(2, 4, 2, 4);
            buttonNewRepresentation.BackColor = Color.Transparent;
            toolStripEx.Items.Add(buttonNewRepresentation);
            buttonNewRepresentation.Click += new EventHandler(this.ButtonRepresentationMode_OnClick);

            KeyValuePair<ToolStripButton, string> kvButtonLabel = new KeyValuePair<ToolStripButton, string>(buttonNewRepresentation, _TOOLTIP_PROPERTY_NAME);
            // The attribute is registered before the direct call because OnAttributeChanged
            // ignores attributes missing from the map. The direct call applies the current value
            // now instead of waiting for a change.
            attributesControlsDictionary.Add(labelAttr, kvButtonLabel);
            labelAttr.ValueChanged += OnAttributeChanged;
            OnAttributeChanged(this, labelAttr);

            KeyValuePair<ToolStripButton, string> kvButtonBitmap = new KeyValuePair<ToolStripButton, string>(buttonNewRepresentation, _BITMAP_PROPERTY_NAME);
            attributesControlsDictionary.Add(iconAttr, kvButtonBitmap);
            iconAttr.ValueChanged += OnAttributeChanged;
            OnAttributeChanged(this, iconAttr);

            // Throws ArgumentException if this id was already added.
            representationButtons.Add(representationId, buttonNewRepresentation);
        }

        /// <summary>
        /// Supprime un mode de représentation.
        /// </summary>
        /// <param name="representationId"></param>
        public void RemoveRepresentationMode(string representationId)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new InvokeRemoveRepresentationMode(RemoveRepresentationMode), new Object[] { representationId });
                return;
            }

            // Throws KeyNotFoundException for an unknown id. The click handler is detached before
            // the button leaves the toolbar.
            ToolStripButton button = representationButtons[representationId];
            button.Click -= ButtonRepresentationMode_OnClick;
            
            // Matching keys are collected first, because removing entries while enumerating Keys
            // would throw InvalidOperationException.
            List<IAttribute> keysToRemove = new List<IAttribute>();
            foreach (IAttribute attr in attributesControlsDictionary.Keys)
            {
                ToolStripButton buttonAttr = attributesControlsDictionary[attr].Key;
                if (buttonAttr == button)
                {
                    keysToRemove.Add(attr);
                }
            }

            foreach (IAttribute key in keysToRemove)
            {
                // After this, value changes on the removed button's attributes no longer call back
                // into the panel.
                key.ValueChanged -= OnAttributeChanged;
                attributesControlsDictionary.Remove(key);
            }
            keysToRemove.Clear();
            toolStripEx.Items.Remove(button);
            representationButtons.Remove(representationId);
        }

        /// <summary>
        /// Sélectionne le type de vue indiqué en paramètre.
        /// Si null, aucune vue n'apparait selectionnée.
        /// </summary>
        /// <param name="represModeId">Le type de vue à sélectionner, ou null.</param>
        public void SetCurrentRepresentationMode(string represModeId)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new InvokeSetCurrentRepresentationMode(SetCurrentRepresentationMode), new Object[] { represModeId });
                return;
            }

            // Clears every check, then checks only the requested button. With null, no button is
            // checked. An unknown id throws KeyNotFoundException. No selection event is raised
            // here.
            UpdateButtonsSelection(null);
            if (represModeId != null)
            {
                ToolStripButton button = representationButtons[represModeId];
                button.Checked = true;
                button.CheckState = CheckState.Checked;
                currentRepresentationModeId = represModeId;
            }
        }
        
        
        /// <summary>
        /// Indique l'activation ou non des boutons de changement de type de vue.
        /// </summary>
        /// <param name="reprModesAvailability">Liste des représentations à activer associées au fait qu'elle soient activées.</param>
        public void SetCurrentRepresentationModeAvailabilty(Dictionary<string, bool> reprModesAvailability)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new InvokeSetCurrentRepresentationModeAvailabilty(SetCurrentRepresentationModeAvailabilty), new Object[] { reprModesAvailability });
                return;
            }

            // Only the listed ids are touched; other buttons keep their Enabled state. For
            // example, {"a": true} with buttons a and b enables a and leaves b as it was. An
            // unknown id throws.
            foreach (string represId in reprModesAvailability.Keys)
            {
                representationButtons[represId].Enabled = reprModesAvailability[represId];
            }
        }

        public void SetColors(Color mainColor, Color darkColor)
        {
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Runs both as the ValueChanged handler and as a direct call from AddRepresentationMode;
        /// sender is not used.
        /// </summary>
        private void OnAttributeChanged(object sender, IAttribute attribute)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new InvokeOnAttributeChanged(OnAttributeChanged), new Object[] { sender, attribute });
                return;
            }

            // An attribute removed after its change was queued through BeginInvoke is ignored
            // here.
            if (attributesControlsDictionary.ContainsKey(attribute))
            {
                KeyValuePair<ToolStripButton, string> kvp = attributesControlsDictionary[attribute];
                if (kvp.Value == _BITMAP_PROPERTY_NAME)
                {
                    // For example, folder "icons" and value "grid.png" give "icons\grid.png" on
                    // Windows.
                    string bmpFile = BitmapsFolderPath + Path.DirectorySeparatorChar + attribute.AsString();
                    // A missing file, or any load exception, leaves the button's previous image in
                    // place.
                    try
                    {
                        if (File.Exists(bmpFile))
                        {
                            kvp.Key.Image = Image.FromFile(bmpFile);
                        }
                    }
                    catch (Exception) { }
                }
                else if (kvp.Value == _TOOLTIP_PROPERTY_NAME)
                {
                    kvp.Key.ToolTipText = attribute.AsString();
                }
            }
        }

        /// <summary>
        /// Checks the clicked button before raising the event, and records the current id only
        /// after subscribers have run.
        /// </summary>
        private void ButtonRepresentationMode_OnClick(Object sender, EventArgs e)
        {
            // The cast holds because this handler is attached only to buttons created in
            // AddRepresentationMode.
            ToolStripButton button = (ToolStripButton)sender;

            UpdateButtonsSelection(button);

            string representationModeId = button.Name;

            if (OnRepresentationModeSelected != null)
            {
                OnRepresentationModeSelected(sender, e, representationModeId);
            }

            currentRepresentationModeId = representationModeId;
        }

        #endregion
	}
}
