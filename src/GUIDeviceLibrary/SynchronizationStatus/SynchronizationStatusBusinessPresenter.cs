/*
 * Forwards changes of the Environment model's "Synchronized" state, its two labels and the
 * synchronization bar's right-area icon path to the HMI as EventInfo notifications tagged with the
 * panel id. InitializePresenter must run first: it picks the first parameters manager that knows
 * the Environment model, fetches the four attributes, subscribes to their ValueChanged events, and
 * at once pushes the current state and icon path. Each handler wraps the new value in an EventInfo
 * and sends it through NotifyHMIEventOccured. ReleasePresenter unsubscribes the handlers, and
 * incoming requests are not supported.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ArchitectureLayer;
using GUILibraryInterfaces.UIPresenter;
using KernelInterfaces.Techno;
using GUIDeviceLibrary;
using UIMessagesLibrary.UISpecificMessages;
using ParametersManager.Architecture;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Attributes.Enum;

namespace GUIDeviceLibrary.SynchronizationStatus
{
    /// <summary>
    /// Data manager for the synchronization status object
    /// The Data Manager is directly linked to the graphic object
    /// </summary>
    public class SynchronizationStatusBusinessPresenter : FunctionalBusinessPresenter
    {
        /// <summary>
        /// Model id used to choose which parameters manager owns the attributes below.
        /// </summary>
        const String _ENVIRONMENT_MODELID = "Environment";
        /// <summary>
        /// Attribute paths within the Environment model; the two label texts are also read by
        /// OnSynchronizationChanged to build its payload.
        /// </summary>
        const String _SYNCHRONIZED_LABEL_ATTR_PATH = "MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#Synchronized|ATB#synchronizedLabel";
        const String _NON_SYNCHRONIZED_LABEL_ATTR_PATH = "MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#Synchronized|ATB#nonSynchronizedLabel"; 
        const String _SYNCHRONIZATION_ATTR_PATH = "MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#Synchronized|ATB#value";

        /// <summary>
        /// Path of the icon attribute for the right area of the synchronization bar.
        /// </summary>
        const String _RIGHT_ICON_ATTR_PATH = "MDL#Environment|CFG#DTMSynchroBar|PRM#Right_Area|ATB#icon.Path";
        
        // Parameters.
        private IAttribute synchronizedLabelAttr;
        /// <summary>
        /// Kept as fields so ReleasePresenter can unsubscribe from the same objects it subscribed
        /// to.
        /// </summary>
        private IAttribute nonSynchronizedLabelAttr;
        private IAttribute synchronizedAttr;
        private IAttribute rightAreaBitmapPathAttr;

        // Methods
        
        public override UiResponseMessage TreatCurrentRequest(UiRequestMessage request)
        {
            // The presenter only pushes notifications, so any request sent to it raises
            // NotSupportedException.
            throw new NotSupportedException();
        }

        /// <summary>
        /// The id passed here becomes the panelId stamped on every notification, so it must be set
        /// before any handler can fire.
        /// </summary>
        public override bool InitializePresenter(string id)
        {
            //retrieve parameters manager
            panelId = id;

            // With no kernel nothing is subscribed, and the method still reports success.
            if (kernel != null)
            {
                IList<ParametersManagerBrick> parametersManagers = kernel.ElementsProvider.GetElements<ParametersManagerBrick>();

                // Only the first manager that returns an Environment model is used, because of the
                // break at the end of the block.
                foreach (ParametersManagerBrick manager in parametersManagers)
                {
                    IModel environmentModel = manager.parameterManagerPort.GetModel(_ENVIRONMENT_MODELID);
                    if (environmentModel != null)
                    {
                        this.synchronizedLabelAttr = manager.parameterManagerPort.GetAttribute(_SYNCHRONIZED_LABEL_ATTR_PATH);

                        if (synchronizedLabelAttr != null)
                        {
                            synchronizedLabelAttr.ValueChanged += OnSynchronizedLabelChanged;
                        }
                       
                        this.nonSynchronizedLabelAttr = manager.parameterManagerPort.GetAttribute(_NON_SYNCHRONIZED_LABEL_ATTR_PATH);

                        if (nonSynchronizedLabelAttr != null)
                        {
                            nonSynchronizedLabelAttr.ValueChanged += OnNonSynchronizedLabelChanged;
                        }


                        // The label attributes are fetched before this one because the immediate
                        // call below reads them to fill the payload.
                        synchronizedAttr = manager.parameterManagerPort.GetAttribute(_SYNCHRONIZATION_ATTR_PATH);

                        if (synchronizedAttr != null)
                        {
                            synchronizedAttr.ValueChanged += OnSynchronizationChanged;
                            // Called once by hand so the view gets the current state now instead
                            // of waiting for the first change.
                            OnSynchronizationChanged(this, synchronizedAttr);
                        }

                        rightAreaBitmapPathAttr = manager.parameterManagerPort.GetAttribute(_RIGHT_ICON_ATTR_PATH);
                        if (rightAreaBitmapPathAttr != null)
                        {
                            rightAreaBitmapPathAttr.ValueChanged += this.OnRightAreaBitmapPathChanged;
                            // Pushes the current icon path at once, for the same reason as the
                            // synchronization state.
                            OnRightAreaBitmapPathChanged(this, rightAreaBitmapPathAttr);
                        }

                        break; // break from 'foreach (ParametersManagerBrick manager in parametersManagers)'
                    }
                }
            }
          
            // Returns true whether or not any attribute was found.
            return true;
        }

      
        public override bool ReleasePresenter()
        {
            // Each block detaches the handler added in InitializePresenter so later attribute
            // changes stop reaching this presenter.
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
                rightAreaBitmapPathAttr.ValueChanged -= this.OnRightAreaBitmapPathChanged;
            }
            return true;
        }

        /// <summary>
        /// synchronized label has changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="attribute"></param>
        private void OnSynchronizedLabelChanged(object sender, IAttribute attribute)
        {
            // InfoId tells the view which change occurred; Value carries the new label text.
            EventInfo eventArgs = new EventInfo(panelId);
            eventArgs.InfoId = "OnSynchronizedLabelChanged";
            eventArgs.Value = attribute.AsString();

            NotifyHMIEventOccured(eventArgs);
        }

        /// <summary>
		/// "Non Synchronized" label has changed
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="attribute">The changed attribute.</param>
		private void OnNonSynchronizedLabelChanged(object sender, IAttribute attribute)
		{
            EventInfo eventArgs = new EventInfo(panelId);
            eventArgs.InfoId = "OnNonSynchronizedLabelChanged";
            eventArgs.Value = attribute.AsString();

            NotifyHMIEventOccured(eventArgs);
		}




        private void OnSynchronizationChanged(object sender, IAttribute attribute)
        {
            // The direct cast throws if the attribute is any other type; the null test below only
            // catches a null attribute.
            EnumAttribute<uint> enumAttribute = (EnumAttribute<uint>)attribute;

            if (enumAttribute != null)
            {
                // Payload is a pair: whether the state is synchronized, then the label text for
                // that state. Example: value 1 gives {true, synchronized label text}. Any value
                // other than 0 or 1 leaves both entries null, and the event is still sent.
                object[] value = { null, null };

                // The (uint) unboxing requires AsObject to return a boxed uint.
                if ((uint)enumAttribute.AsObject() == 0)
                {
                    value[0] = false;
                    // Text comes from the label attribute fetched in InitializePresenter.
                    value[1] = this.nonSynchronizedLabelAttr.AsString();
                }
                else if ((uint)enumAttribute.AsObject() == 1)
                {
                    value[0] = true;
                    value[1] = synchronizedLabelAttr.AsString();
                }

                EventInfo eventArgs = new EventInfo(panelId);
                eventArgs.InfoId = "OnSynchronizationChanged";
                eventArgs.Value = value;

                NotifyHMIEventOccured(eventArgs);
            }
        }

        private void OnRightAreaBitmapPathChanged(object sender, IAttribute attribute)
        {
            EventInfo eventArgs = new EventInfo(panelId);
            eventArgs.InfoId = "OnRightAreaBitmapPathChanged";
            // The icon path is passed on as a plain string.
            eventArgs.Value = attribute.AsString();

            NotifyHMIEventOccured(eventArgs);
        }

    }
}
