/*
 * Holds what lies behind one combo box entry: the attribute giving its value, a title attribute,
 * an optional enabled attribute, a panel id and the configuration passed as opModeConfiguration.
 * Read-only properties expose these, while Enabled and Id add fallbacks for missing attributes.
 * ToString picks the text to show, and Release drops the value attribute, the enabled attribute
 * and the configuration.
 */
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Configurations;

namespace Servo4.Zones
{
    internal class ComboBoxItem
    {
        private readonly string panelId;
        private readonly IAttribute titleAttribute;

        /// <summary>
        /// Not readonly because Release clears it, along with itemAttribute and
        /// opModeConfiguration; panelId and titleAttribute survive Release.
        /// </summary>
        private IAttribute enabledAttribute;
        private IAttribute itemAttribute;

        private IConfiguration opModeConfiguration;
        
        public ComboBoxItem(IAttribute itemAttribute, IAttribute titleAttribute, IAttribute enabledAttribute, string panelId, IConfiguration opModeConfiguration)
        {
            this.titleAttribute = titleAttribute;
            this.itemAttribute = itemAttribute;
            this.panelId = panelId;
            this.opModeConfiguration = opModeConfiguration;
            this.enabledAttribute = enabledAttribute;
        }
        
        public bool Enabled
        {
          get
          {
              // An item without an enabled attribute counts as enabled; otherwise the attribute's
              // boolean value decides.
              return enabledAttribute == null || this.enabledAttribute.AsBoolean();
          }
        }
        
        public IAttribute EnabledAttribute
        {
            get
            {
                return enabledAttribute;
            }
        }

        public string Id
        {
          get
          {
              // After Release, or when built with a null item attribute, Id returns the text "not
              // set".
              if (itemAttribute == null)
              {
                  return "not set";
              }

              return itemAttribute.AsString();
          }
        }

        public IAttribute ItemAttribute
        {
          get
          {
              return itemAttribute;
          }
        }

        public IConfiguration OpModeConfiguration
        {
          get
          {
              return opModeConfiguration;
          }
        }

        public string PanelId
        {
          get
          {
              return panelId;
          }
        }

        public IAttribute TitleAttribute
        {
          get
          {
              return titleAttribute;
          }
        }

        public void Release()
        {
            enabledAttribute = null;
            itemAttribute = null;
            opModeConfiguration = null;
        }

        /// <summary>
        /// The item attribute's displayed value is used first. After Release it falls back to the
        /// title attribute, which Release keeps, and returns "not set" only when both are null.
        /// </summary>
        public override string ToString()
        {
          if (itemAttribute != null)
          {
              return itemAttribute.AsDisplayedValue();
          }

          if (titleAttribute != null)
          {
              return titleAttribute.AsDisplayedValue();
          }

          return "not set";
        }
    }
}
