/*
 * Filters that narrow the attributes taken for translation, plus the logging and model-handling
 * callbacks. DefaultValuedAttributeFilter runs the localizable check first and then drops
 * attributes with no string value. MonitoringAttributeFilter runs that chain and also drops one
 * monitoring value attribute.
 */
using ParametersManager.Valorizations.Parameters;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Model;

namespace LocalizationTools
{
	public interface IGroupFilter
	{
		bool accepts(IGroup group_p, object customData_p);
	}


    public class DefaultValuedAttributeFilter : LocalizableAttributeFilter
    {
        private ILog logger;

        public DefaultValuedAttributeFilter(ILog log_p) {
            logger = log_p;
        }
        
         public override bool accepts(IExtendedAttribute attr_p, object  customData)
        {
            // The base test runs first, so an attribute that is not localizable is never rewritten
            // below.
            bool accepted = base.accepts(attr_p, customData);
            if (accepted) {                
				accepted = !(attr_p.AsString() == null);
                // A blank value is rewritten only when a logger was supplied. The attribute then
                // stays accepted with the placeholder text, and customData must be a string path
                // in this case.
                if (attr_p.AsString() != null && attr_p.AsString().Trim().Length == 0 && logger != null) {                   

					attr_p.ChangeFromString(attr_p, "not_Def_" + attr_p.Parent.Id + "." + attr_p.Id);
                        string label_p = customData as string;
                        // Keeps the file name after the last backslash: "C:\data\Drive.4slp" gives
                        // "Drive.4slp".
                        label_p = label_p.Substring(label_p.LastIndexOf('\\') + 1);
                    Localization.Tools.StatTrad.AddLabelSansDefaut(attr_p.Parent.Id + "." + attr_p.Id, label_p );
                }
            }
            return accepted;
        }
    }

    public class MonitoringAttributeFilter : DefaultValuedAttributeFilter
    {
       
        public const string MONITORING_LABEL_PREFIX = "|GRP#Monitoring.TVMonitoring.DeviceParametersNode|GRP#Monitoring.TVMonitoring.";        
       		
        /** This label is not mannage , no need to extract label and translate it*/
        public const string MONITORING_LABEL_NOT_MANAGE = "ATS22";
       
        public const string MONITORING_LABEL_PROPERTY_ID = "area1Value";
        
        public MonitoringAttributeFilter(ILog log_p) : base(log_p) {
           
        }

          public override bool accepts(IExtendedAttribute attribute_p, object customData_p) {
            bool accepted = base.accepts(attribute_p, customData_p);
            // Rejects an attribute only when its id is area1Value and its path has the monitoring
            // prefix. Paths that contain "ATS22" are the ones kept.
            if (accepted && MONITORING_LABEL_PROPERTY_ID.Equals(attribute_p.Id)
                    && attribute_p.Path.Contains(MONITORING_LABEL_PREFIX) && !attribute_p.Path.Contains(MONITORING_LABEL_NOT_MANAGE) ) {
                  accepted = false;
            }
            return accepted;
        }
    }
    


	public interface ILog
	{
		void Log(string message);
	}

	public interface IModelHandler
	{
		void handleModel(IModel model_p, string fileName_p);
	}
}
