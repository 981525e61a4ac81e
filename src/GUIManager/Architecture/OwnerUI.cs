using ArchitectureLayer.Architecture;


namespace GUIManager.Architecture
{
    /// <summary>
    /// Class OwnerUI Contains 
    /// UiOwnerId : The ui Id of the Owner module
    /// OwnerOfView: The owner Object of the view 
    /// </summary>
    public class OwnerUI
    {
        /// <summary>
        /// Both values are fixed at construction and may be null; nothing here checks them.
        /// </summary>
        private readonly string uiOwnerId;

        private readonly IArchitectureElement owner;

        public OwnerUI(IArchitectureElement owner, string uiOwnerId)
        {
            this.owner = owner;
            this.uiOwnerId = uiOwnerId;
        }

        /// <summary>
        /// Ui module id.
        /// </summary>
        public string UIOwnerId
        {
            get
            {
                return uiOwnerId;
            }
        }

        /// <summary>
        /// Object module.
        /// </summary>
        public IArchitectureElement OwnerOfViews
        {
            get
            {
                return owner;
            }
        }            
    }
}
