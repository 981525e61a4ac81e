/*
 * Form panel for one wizard page that carries the wizard data assigned through
 * IWizardDataAccessor. Its designer code sets a minimum size of 800 by 600.
 */
using System.Windows.Forms;
using GUILibraryInterfaces.FunctionalPanel;
using static GUILibraryInterfaces.Common.PropertyModel;
using CommonDomain.WizardManager.Attributes;

namespace CommonDomain.WizardManager.HMI
{
    public partial class WizardPage : FunctionalPanel, IWizardDataAccessor
    {
        #region IWizardDataAccessor Members
        public IWizardData WizardData{get;set;}
        #endregion

        #region Constructor
        public WizardPage()
        {
            InitializeComponent();
        }
        #endregion
    }
}
