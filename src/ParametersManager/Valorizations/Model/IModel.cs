using System.Collections.Generic;
using ParametersManager.Descriptors.Model;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Groups;

namespace ParametersManager.Valorizations.Model
{
    //Interface of Valorized model
    public interface  IModel:IElement, Descriptors.IPersistent
    {
        //Return true if the valorized model has been saved
        bool Saved();

        //Get all configurations in the model
        IList<IConfiguration> GetConfigurations();

        //Get a configuration knowing its identifier
        IConfiguration GetConfiguration(string configurationId);

        //Get all the root configurations
        IList<IConfiguration> GetRootConfigurations();

        //Get all groups in the model
        IList<IGroup> GetGroups();

        //Get a group knowing its identifier
        IGroup GetGroup(string groupId);

        //Get all the root groups
        IList<IGroup> GetRootGroups();

        //Get the model embedded in the current valorized model instance
        IModelDescriptor GetDescriptor();

        //Release the description embedded in the current valorized model instance and unlock the file in write mode in order to modify it
        void ReleaseDescriptor();

        //Enable or not the lock on the release descriptor : in some case (e.g. model synchronization exchange) this lock is useless and take resources
        bool DescriptorReleaseEnabled { get; set; }

        //Get a file belonging to this model
        byte[] GetFileContent (string fileName,  string fileVersion);

        //Set the content of a file belonging to this model
        bool SetFileContent(string fileName,  string fileVersion, byte[] fileContent);

        //Return true if a file belongs to thismodle
        bool FileExists(string fileName, string fileVersion);

        //Change the valorized model id - Warning : This method is called for specific actions (like adapt a valorization on a modified model)
        void ChangeValorizedModelId(string modelId);
    }
}
