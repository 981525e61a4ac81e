/*
 * Reads the Groups section of a model description. Each Group and template group element goes to
 * its own child loader, and the result is stored in the loading context's model descriptor. The
 * constructor registers the two child loaders under lockObject. LoadGroups reads under the same
 * lock once the base CanLoad accepts the reader. A group whose id is already known is loaded again
 * into the existing descriptor and is not added a second time.
 */
using System;
using System.Xml;
using ParametersManager.Descriptors.Groups;
using ParametersManager.Descriptors.Loaders;
using ParametersManager.Descriptors.Model;

namespace ParametersManager.Descriptors.Loaders
{
  internal sealed class GroupsLoader : Loader
  {
    public const string _LOADER_NAME = "Groups";
    const string _XML_GROUPS_NODE_NAME = "Groups";

    public GroupsLoader(ILoadingContext myLoadingContext)
      : base(_LOADER_NAME, myLoadingContext)
    {
      lock (lockObject)
      {
        LoaderXmlNodeName = _XML_GROUPS_NODE_NAME;
        groupLoader = new GroupLoader(myLoadingContext);
        templateGroupLoader = new TemplateGroupLoader(myLoadingContext);

        // Registration lets FindMatchingRegisteredLoader pick these loaders while reading.
        RegisterLoader(groupLoader);
        RegisterLoader(templateGroupLoader);
      }
    }

    #region public methods
    /// <remarks>
    /// Requis par AideLecture pour lire les sous-groupes défini par la balise "Group"
    /// </remarks>
    public void LoadGroups(XmlReader xmlReader)
    {
      lock (lockObject)
      {
        if (xmlReader != null)
        {
          bool canLoad = CanLoad(xmlReader);
          if (canLoad == true) // toute initialisation avant canLoad du manager doit être faîte
          {
            LoadGroupsDatas(xmlReader);
          }
        }
      }
    }
    #endregion public methods

    #region private methods
      private void LoadGroupsDatas(XmlReader xmlReader)
      {
        // Reads forward through every remaining node. Nodes with no matching registered loader,
        // and loaders other than the two group kinds, are passed over.
        while (xmlReader.Read())
        {
          Loader loader = FindMatchingRegisteredLoader(xmlReader);
          if (loader != null)
          {
            bool loadingGroupDescriptor = true;
            string loaderName = loader.Name;
            switch (loaderName)
            {
              case GroupLoader._LOADER_NAME:
              case TemplateGroupLoader._LOADER_NAME:
                // The loader's name decides which descriptor table is searched, which child loader
                // configures the group and which Add method stores a new one.
                bool isTemplate = loaderName.Equals(TemplateGroupLoader._LOADER_NAME);
                String id = loader.ReadItemId(xmlReader);
                if (id != null && !String.IsNullOrEmpty(id))
                {
                  // Test qu'il na pas déjà été chargé
                  var groupDescriptor = isTemplate ? Context.ModelDescriptor.GetTemplateGroupDescriptor(id) : (GroupDescriptor)Context.ModelDescriptor.GetGroupDescriptor(id);
                  // An existing descriptor is handed to LoadConfiguration so the read updates it,
                  // and the flag keeps it from being added again.
                  if (groupDescriptor != null)
                    loadingGroupDescriptor = false; // Chargement d'un groupe dont le descripteur existe deja

                  // The subtree reader covers only the current element; its first Read positions
                  // it on that element before it goes to the child loader.
                  var subReader = xmlReader.ReadSubtree();
                  var success = subReader.Read();
                  if (success)
                  {
                    if (!isTemplate)
                    { groupDescriptor = groupLoader.LoadConfiguration(groupDescriptor, subReader); }
                    else
                    { groupDescriptor = templateGroupLoader.LoadConfiguration(groupDescriptor, subReader); }
                  }
                  // Closing the subtree reader leaves the outer reader on the end of that element,
                  // so the next outer Read continues after the group.
                  subReader.Close();
                  // Only descriptors that were not found in the model descriptor are added.
                  if (loadingGroupDescriptor)
                  {
                    if (!isTemplate)
                    { Context.ModelDescriptor.AddGroupDescriptor(groupDescriptor);  }
                    else
                    { Context.ModelDescriptor.AddTemplateGroupDescriptor(groupDescriptor); }
                  }
                }
                break;
            }
          }
        }
      }
    #endregion // private methods

    private readonly GroupLoader groupLoader;
    private readonly TemplateGroupLoader templateGroupLoader;
  }
}
