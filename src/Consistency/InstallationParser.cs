/*
 * Compares a component document (rooted at /MSI, with an Information node naming the component and
 * an optional Package node) against an installed-product database (rooted at /ProductBase, with
 * Components and Packages). It records numbered info and error entries in an ErrorList. Version
 * checks read an untouched copy of the database, while installs, updates and removals go to a
 * second copy exposed by NewDatabase. CheckPackagesVersion and CheckPackagesObsolescence fill
 * PackageList, which the two consistency rules then read, so they must run first, as
 * ConsistencyChecker orders them.
 */
using System;
using System.Xml;
using System.Xml.XPath;
using System.Collections.Generic;

namespace Consistency
{
    public class InstallationParser
    {
        private const string _InstRootNode = "/MSI";
        private const string _InstalledDBRoot = "/ProductBase";
        private const string _ComponentInfoNode = "/Information";
        private const string _PackagesNode = "/Packages";
        private const string _PackageNode = "/Package";
        private const string _ComponentsNode = "/Components";
        private const string _RelativeComponentsNode = "Components";
        private const string _ComponentNode = "/Component";
        private const string _RelativeComponentNode = "Component";
        private const string _DepSourceNode = "DependentComponent";
        private const string _DepTargetNode = "DependenceTarget";
        /// <summary>
        /// XPath templates on the target database: %n1 is replaced by a name to pick the component
        /// or package that an update overwrites.
        /// </summary>
        private const string _InstallComponent = "/ProductBase/Components/Component[@name='%n1']";
        private const string _InstallPackage = "/ProductBase/Packages/Package[@name='%n1']";

        private const string _ComponentPath = "/ProductBase/Components/Component";
        
        /// <summary>
        /// Rule 1 selector, relative to a Package node: dependences whose target is the component
        /// being installed, whatever the target version or the source.
        /// </summary>
        private const string _SelectDepRule1 = "Dependences/Dependence" +
            "[DependenceTarget[@name='%n1']]";
        /// <summary>
        /// Rule 2 selector: dependences whose source is the given component in exactly the given
        /// version. The 2b form below also fixes the target name, which gathers every entry for one
        /// source-target pair.
        /// </summary>
        private const string _SelectDepRule2 = "Dependences/Dependence" +
            "[DependentComponent[@name='%n1' and @version='%v1']]";

        private const string _SelectDepRule2b = "Dependences/Dependence" +
            "[DependentComponent[@name='%n1' and @version='%v1'] " + 
            "and DependenceTarget[@name='%n2']]";

        private const string _Version = "version";
        private const string _Name = "name";
        private const string _SelectName = "[@name='%n1']";
        /// <summary>
        /// Tokens are replaced by plain string substitution in the templates, and the values land
        /// inside single quotes in the XPath as they are.
        /// </summary>
        private const string _ReplaceTokenVersion1 = "%v1";
        private const string _ReplaceTokenName1 = "%n1";
        private const string _ReplaceTokenName2 = "%n2";

        private const char _DotChar = '.';
        /// <summary>
        /// Appended to versions that have no dot, because System.Version needs at least a major and
        /// a minor part.
        /// </summary>
        private const string _VersionPad = ".0";

        /// <summary>
        /// Baseline copy of the installed database that the version checks read; no method here
        /// writes to it after construction.
        /// </summary>
        private readonly XmlDocument InstallationDatabase;
        /// <summary>
        /// Working copy that receives installs, updates and removals; callers copy it back through
        /// NewDatabase.
        /// </summary>
        private readonly XmlDocument NewInstallationDatabase;

        private readonly XmlDocument componentToInstall;
        private readonly ErrorList ErrorMessages;

        /// <summary>
        /// Packages whose dependences the consistency rules inspect. They are nodes taken from the
        /// component document or from the baseline, added by CheckPackagesVersion and
        /// CheckPackagesObsolescence.
        /// </summary>
        private readonly List<XmlNode> PackageList;

        public XmlDocument NewDatabase
        {
            get { return NewInstallationDatabase; }
        }


        /// <summary>
        /// Returns less, equal or greater for version1 against version2 using System.Version
        /// ordering, after padding bare numbers. For example, "2" against "1.9" becomes 2.0 versus
        /// 1.9 and yields greater.
        /// </summary>
        private CompareVersionResultCode CompareVersion(string version1, string version2)
        {
            string _Version1;
            string _Version2;

            _Version1 = CheckVersionNumber(version1);
            _Version2 = CheckVersionNumber(version2);

            Version Objversion1 = new Version(_Version1);
            Version Objversion2 = new Version(_Version2);

            int Answer = Objversion1.CompareTo(Objversion2);

            CompareVersionResultCode CompareResult = CompareVersionResultCode.equal;

            // Version.CompareTo can return any negative, zero or positive value; comparing it with
            // equal (0) folds the result onto the enum's -1, 0 and 1.
            if (Answer > (int)CompareVersionResultCode.equal)
            {
                CompareResult = CompareVersionResultCode.greater;
            }

            if (Answer < (int)CompareVersionResultCode.equal)
            {
                CompareResult = CompareVersionResultCode.less;
            }

            return (CompareResult);
        }

        private string CheckVersionNumber(string version)
        {
            string _version;

            int DotIndex = version.IndexOf(_DotChar);

            // A first dot after position 0 keeps the string as it is; otherwise ".0" is added, so
            // "3" becomes "3.0".
            if (DotIndex > 0)
            {
                _version = version;
            }
            else
            {
                _version = version + InstallationParser._VersionPad;
            }

            return (_version);
        }

        /// <summary>
        /// Reads the name and version attributes of /MSI/Information in the component document.
        /// Every check that needs the new component's identity takes it from here.
        /// </summary>
        private void ComponentToInstInfo(out string Name, out string Version)
        {
            XmlNode ComponentNode = componentToInstall.SelectSingleNode(_InstRootNode + _ComponentInfoNode);

            Name = ComponentNode.Attributes[InstallationParser._Name].Value;
            Version = ComponentNode.Attributes[InstallationParser._Version].Value;
        }

        /// <summary>
        /// Reads the name and version of the /MSI/Package node. With no such node, it returns false
        /// with both values empty, and CheckPackagesVersion then records nothing.
        /// </summary>
        private bool PackageToInstInfo(out string name, out string version)
        {
            bool ResultOk = false;
            name = string.Empty;
            version = string.Empty;

            try
            {
                XmlNode packageNode = componentToInstall.SelectSingleNode(_InstRootNode + _PackageNode);

                if (packageNode != null) 
                {
                    name = packageNode.Attributes[InstallationParser._Name].Value;
                    version = packageNode.Attributes[InstallationParser._Version].Value;
                    ResultOk = true;
                }
            }
            catch (XPathException)
            {
                ResultOk = false;
            }

            return (ResultOk);
        }
        // ===========================================================
        /// <summary>
        /// Balise template to select a package matching name and version information.
        /// </summary>
        private readonly string _SelectNameandVersion = "[@name='%n1' and @version='%v1']";


        // ===========================================================
        public InstallationParser(XmlDocument componentList, XmlDocument installDatabase)
        {
            // Both copies are built from the markup text, so the parser leaves the caller's
            // installDatabase untouched; ConsistencyChecker and ComponentInstaller write
            // NewDatabase back themselves.
            InstallationDatabase = new XmlDocument();
            InstallationDatabase.InnerXml = installDatabase.InnerXml;
            NewInstallationDatabase = new XmlDocument();
            NewInstallationDatabase.InnerXml = installDatabase.InnerXml;
            this.componentToInstall = componentList;
            PackageList = new List<XmlNode>();
            ErrorMessages = new ErrorList();
        }

        // ===========================================================
        public InstallationParser(XmlDocument installDatabase)
        {
            // Database-only form used by CheckInstalledDatabase: componentToInstall stays null,
            // and CheckComponentVersion and CheckPackagesVersion test for that and do nothing.
            InstallationDatabase = new XmlDocument();
            InstallationDatabase.InnerXml = installDatabase.InnerXml;
            NewInstallationDatabase = new XmlDocument();
            NewInstallationDatabase.InnerXml = installDatabase.InnerXml;
            PackageList = new List<XmlNode>();
            ErrorMessages = new ErrorList();
        }

        // ===========================================================
        public void CheckComponentVersion()
        {
            // Looks the new component up by name in the baseline. A lower or equal installed
            // version is updated in the working copy, a higher one is an error, and an absent one
            // is appended.
            if (componentToInstall != null)
            {
                string Name;
                string Version;

                ComponentToInstInfo(out Name, out Version);

                XmlNodeList NodeList;

                string Selection = _SelectName.Replace(_ReplaceTokenName1, Name);
                string Path = _ComponentPath + Selection;

                NodeList = InstallationDatabase.SelectNodes(Path);

                if (NodeList != null)
                {
                    if (NodeList.Count == 1) // The component is already in the inst. database.
                    {
                        string version1 = NodeList[0].Attributes[_Version].Value;
                        // The installed version comes first, so greater means the installed one is
                        // newer. Installed 2.1 against new 2.0 gives error 1, while 2.0 against
                        // 2.0 counts as an update and gives infos 101 and 107.
                        CompareVersionResultCode Result = CompareVersion(version1, Version);
                        List<string> Args = new List<string>();
                        Args.Add(Name);

                        if (Result == CompareVersionResultCode.greater)
                        {
                            ErrorMessages.AddOccurence(ErrorList.ElementType.Error,
                                ErrorList._MessageCode1, Args);
                        }
                        else
                        {
                            ErrorMessages.AddOccurence(ErrorList.ElementType.Info,
                                ErrorList._MessageCode101, Args);
                            InstallComponentInBaseProduct(Name, Version, NewInstallationDatabase, InstallationParser.InstallType.Update);
                            List<string> Args2 = new List<string>();
                            Args2.Add(Name);
                            ErrorMessages.AddOccurence(ErrorList.ElementType.Info, 
                                ErrorList._MessageCode107, Args2);

                        }
                    }
                    // Not installed: the method records info 102, adds a new Component element to
                    // the working copy, then records info 106.
                    if (NodeList.Count == 0)
                    {
                        List<string> Args = new List<string>();
                        Args.Add(Name);
                        ErrorMessages.AddOccurence(ErrorList.ElementType.Info, ErrorList._MessageCode102, Args);

                        InstallComponentInBaseProduct(Name, Version, 
                            NewInstallationDatabase, InstallationParser.InstallType.New);

                        List<string> Args2 = new List<string>();
                        Args2.Add(Name);
                        ErrorMessages.AddOccurence(ErrorList.ElementType.Info, ErrorList._MessageCode106, Args2);

                    }
                }
            }
        }

        // ===========================================================
        public void CheckPackagesVersion()
        {
            if (componentToInstall != null)
            {
                string Name;
                string Version;

                // Without a /MSI/Package node, this method records nothing and adds nothing to
                // PackageList.
                bool ResultOk = PackageToInstInfo(out Name, out Version);

                if (ResultOk)
                {
                    string Selection = InstallationParser._SelectName.Replace(InstallationParser._ReplaceTokenName1, Name);

                    string Path = _InstalledDBRoot + _PackagesNode +
                        _PackageNode + Selection;

                    XmlNodeList NodeList = InstallationDatabase.SelectNodes(Path);
                    // The package node of the component document. It is added to PackageList and
                    // copied into the working database when the incoming package is not older.
                    XmlNode packageNode = componentToInstall.SelectSingleNode(_InstRootNode + _PackageNode);

                    // When the baseline holds the package, only the first match is compared.
                    if (NodeList.Count > 0) // The package is already in the inst. database.
                    {
                        string version1 = NodeList[0].Attributes[InstallationParser._Version].Value;
                        CompareVersionResultCode Result = CompareVersion(version1, Version);

                        // The installed version is not newer, so the incoming package node joins
                        // PackageList and the rules check its dependences. When the versions are
                        // equal, nothing is written or reported.
                        if ((Result == CompareVersionResultCode.less) || (Result == CompareVersionResultCode.equal))
                        {

                            PackageList.Add(packageNode);

                            if (Result == CompareVersionResultCode.less)
                            {
                                List<string> Args2 = new List<string>();
                                Args2.Add(Name);

                                ErrorMessages.AddOccurence(ErrorList.ElementType.Info,
                                    ErrorList._MessageCode103, Args2);
                                // Replaces the whole installed package element with a copy of the
                                // incoming one, between infos 103 and 109.
                                InstallPackageInBaseProduct(packageNode, NewInstallationDatabase, InstallationParser.InstallType.Update);

                                List<string> Args3 = new List<string>();
                                Args3.Add(Name);

                                ErrorMessages.AddOccurence(ErrorList.ElementType.Info, 
                                    ErrorList._MessageCode109, Args3);
                                return;
                            }
                        }
                        else
                        {
                            // The installed package is newer: the method records error 2, and the
                            // rules check the installed node instead of the incoming one.
                            List<string> Args = new List<string>();
                            Args.Add(Name);

                            ErrorMessages.AddOccurence(ErrorList.ElementType.Error,
                                ErrorList._MessageCode2, Args);
                            PackageList.Add(NodeList[0]);

                            string CompName;
                            string CompVersion;

                            // The installed package must then list the new component with exactly
                            // the same name and version under its Components; otherwise error 3
                            // names the package and the component.
                            ComponentToInstInfo(out CompName, out CompVersion);
                            string selection = _SelectNameandVersion.Replace(
                                InstallationParser._ReplaceTokenName1, CompName);

                            selection = selection.Replace(InstallationParser._ReplaceTokenVersion1,
                                CompVersion);

                            string Path2 = InstallationParser._RelativeComponentsNode + _ComponentNode +
                                selection;

                            XmlNode ComponentNode = NodeList[0].SelectSingleNode(Path2);

                            if (ComponentNode == null)
                            {
                                List<string> Args2 = new List<string>();
                                Args2.Add(Name);
                                Args2.Add(CompName);

                                ErrorMessages.AddOccurence(ErrorList.ElementType.Error,
                                    ErrorList._MessageCode3, Args2);
                                return;
                            }

                        }
                    }
                    else
                    {
                        // Package not installed: the incoming node goes to PackageList and is
                        // appended to the working copy, reported as infos 104 and 108.
                        PackageList.Add(packageNode);
                        List<string> Args = new List<string>();
                        Args.Add(Name);
                        ErrorMessages.AddOccurence(ErrorList.ElementType.Info, 
                            ErrorList._MessageCode104, Args);

                        InstallPackageInBaseProduct(packageNode, NewInstallationDatabase,
                            InstallationParser.InstallType.New);

                        List<string> Args2 = new List<string>();
                        Args2.Add(Name);
                        ErrorMessages.AddOccurence(ErrorList.ElementType.Info,
                            ErrorList._MessageCode108, Args2);
                    }
                }
            }
        }

        // ===========================================================
        public void CheckPackagesObsolescence()
        {
            // Scans every baseline package not already in PackageList (matched by name) for
            // entries of the new component and compares each entry's version with the new one.
            string Path = _InstalledDBRoot + _PackagesNode + _PackageNode;
            XmlNodeList NodeList = InstallationDatabase.SelectNodes(Path);

            string CompName;
            string CompVersion;

            ComponentToInstInfo(out CompName, out CompVersion);

            foreach (XmlNode PackageNode in NodeList)
            {
                string PackageName = PackageNode.Attributes[InstallationParser._Name].Value;

                XmlNodeList ChildNodes;

                bool Match = false;
                foreach (XmlElement Node in PackageList)
                {
                    string PkgName = Node.GetAttribute(InstallationParser._Name);
                    Match = PackageName.Equals(PkgName);
                    if (Match == true)
                    {
                        break;
                    }
                }

                // A package matching the package to be installed is not checked
                if (Match == false)
                {
                    string selection = _SelectName.Replace(
                        InstallationParser._ReplaceTokenName1, CompName);

                    string Path1 = InstallationParser._RelativeComponentsNode + _ComponentNode +
                        selection;

                    ChildNodes = PackageNode.SelectNodes(Path1);

                    foreach (XmlNode ComponentNode in ChildNodes)
                    {
                        string Version = ComponentNode.Attributes[InstallationParser._Version].Value;
                        string ComponentName = ComponentNode.Attributes[InstallationParser._Name].Value;
                        CompareVersionResultCode Result = CompareVersion(Version, CompVersion);

                        // The package's recorded version comes first. Equal adds the package to
                        // PackageList for the rules, higher gives error 5 with the component name,
                        // and lower gives error 4 with the package and component names. For
                        // example, a package listing 1.0 against a new component at 1.2 gives
                        // error 4.
                        if (Result == CompareVersionResultCode.equal)
                        {
                            PackageList.Add(PackageNode);
                        }
                        else
                            if (Result == CompareVersionResultCode.greater)
                            {
                                List<string> Args = new List<string>();
                                Args.Add(ComponentName);
                                ErrorMessages.AddOccurence(ErrorList.ElementType.Error,
                                    ErrorList._MessageCode5, Args);
                            }
                            else
                            {
                                List<string> Args = new List<string>();
                                Args.Add(PackageName);
                                Args.Add(CompName);
                                ErrorMessages.AddOccurence(ErrorList.ElementType.Error,
                                    ErrorList._MessageCode4, Args);
                            }
                    }
                }
            }
        }

        // ===========================================================
        public void CheckConsistencyRule1()
        {
            string CompName;

            string CompVersion;

            // For each package in PackageList, finds the highest version its dependences require
            // of the new component and compares it with the version being installed.
            ComponentToInstInfo(out CompName, out CompVersion);

            foreach (XmlNode Package in PackageList)
            {
                string selection = _SelectDepRule1.Replace(InstallationParser._ReplaceTokenName1,
                    CompName);

                XmlNodeList DepNodes = Package.SelectNodes(selection);

                if (DepNodes.Count > 0)
                {
                    // Starts from the first match's target version and raises it to any higher
                    // one, so targets 1.2, 1.5 and 1.3 end at 1.5.
                    string TargetVersion = DepNodes[0][_DepTargetNode].Attributes[_Version].Value;
                    string SourceName = string.Empty;

                    foreach (XmlNode DepNode in DepNodes)
                    {
                        // SourceName is overwritten on each pass, so the messages name the
                        // dependent component of the last matched dependence.
                        SourceName = DepNode[_DepSourceNode].Attributes[_Name].Value;
                        string Version = DepNode[_DepTargetNode].Attributes[_Version].Value;
                        CompareVersionResultCode Result = CompareVersion(TargetVersion, Version);

                        if (Result == CompareVersionResultCode.less)
                        {
                            TargetVersion = Version;
                        }
                    }

                    // A required version above the new one gives error 7, below gives error 6, and
                    // equal gives info 105. With the 1.5 above and a component at 1.5, info 105 is
                    // recorded.
                    CompareVersionResultCode FinalResult = CompareVersion(TargetVersion, CompVersion);

                    if (FinalResult == CompareVersionResultCode.greater)
                    {
                        List<string> Args = new List<string>();
                        Args.Add(CompName);
                        Args.Add(CompName);
                        Args.Add(SourceName);
                        ErrorMessages.AddOccurence(ErrorList.ElementType.Error,
                            ErrorList._MessageCode7, Args);
                    }
                    else
                        if (FinalResult == CompareVersionResultCode.less)
                        {
                            List<string> Args = new List<string>();
                            Args.Add(SourceName);
                            Args.Add(SourceName);
                            Args.Add(CompName);
                            ErrorMessages.AddOccurence(ErrorList.ElementType.Error,
                                ErrorList._MessageCode6, Args);
                        }

                        else
                    {
                        List<string> Args = new List<string>();
                        Args.Add(SourceName);
                        Args.Add(CompName);
                        ErrorMessages.AddOccurence(ErrorList.ElementType.Info, 
                            ErrorList._MessageCode105,
                            Args);
                    }
                }

            }
        }

        // ===========================================================
        public void CheckConsistencyRule2()
        {
            string CompName;

            string CompVersion;

            ComponentToInstInfo(out CompName, out CompVersion);

            // Applies rule 2 to the new component's name and version against the packages gathered
            // in PackageList.
            CheckRule2(CompName, CompVersion, PackageList);

        }

        // ====================================================================================
        private void CheckRule2(string componentName, string Version, List<XmlNode> packageSource)
        {
            // Search packages referencing the component that will be installed
            foreach (XmlNode Packagenode in packageSource)
            {
                // Rule 2: in each package, the method takes the dependences whose source is
                // componentName in exactly this version. For each one's target, it gathers all
                // entries for that source-target pair, keeps the highest target version, and
                // compares it with the target's installed version.
                string selection = _SelectDepRule2.Replace(InstallationParser._ReplaceTokenName1,
                    componentName);

                selection = selection.Replace(InstallationParser._ReplaceTokenVersion1,
                    Version);

                XmlNodeList DependencyNodeList = Packagenode.SelectNodes(selection);

                if (DependencyNodeList.Count > 0)
                {
                    foreach (XmlNode DependencyNode in DependencyNodeList)
                    {
                        string TargetName = DependencyNode[_DepTargetNode].Attributes[_Name].Value;

                        selection = _SelectDepRule2b.Replace(InstallationParser._ReplaceTokenName1,
                            componentName);

                        selection = selection.Replace(InstallationParser._ReplaceTokenVersion1,
                            Version);

                        selection = selection.Replace(InstallationParser._ReplaceTokenName2,
                            TargetName);

                        XmlNodeList DependencyTarget = Packagenode.SelectNodes(selection);

                        if (DependencyTarget.Count > 0)
                        {
                            // Same highest-version scan as in rule 1, so target versions 2.0 and
                            // 2.3 end at 2.3.
                            string TargetVersion = DependencyTarget[0][_DepTargetNode].Attributes[_Version].Value;

                            foreach (XmlNode DepNode in DependencyTarget)
                            {
                                string Version2 = DepNode[_DepTargetNode].Attributes[_Version].Value;
                                CompareVersionResultCode Result = CompareVersion(TargetVersion, Version2);

                                if (Result == CompareVersionResultCode.less)
                                {
                                    TargetVersion = Version2;
                                }
                            }

                            string InstalledVersion;

                            // The target's version comes from the baseline, not the working copy.
                            // A target that is not installed records nothing.
                            bool ComponentExist = InstalledComponentVersion(TargetName, out InstalledVersion);

                            if (ComponentExist)
                            {
                                // A required version above the installed one gives error 8, below
                                // gives error 9 naming the package, and equal gives info 110.
                                CompareVersionResultCode FinalResult = CompareVersion(TargetVersion, InstalledVersion);

                                if (FinalResult == CompareVersionResultCode.greater)
                                {
                                    List<string> Args = new List<string>();
                                    Args.Add(TargetName);
                                    Args.Add(TargetName);
                                    Args.Add(componentName);
                                    ErrorMessages.AddOccurence(ErrorList.ElementType.Error,
                                        ErrorList._MessageCode8, Args);
                                }
                                else
                                    if (FinalResult == CompareVersionResultCode.less)
                                    {
                                        List<string> Args = new List<string>();
                                        string PkName = Packagenode.Attributes[_Name].Value;
                                        Args.Add(PkName);
                                        Args.Add(TargetName);
                                        Args.Add(componentName);
                                        ErrorMessages.AddOccurence(ErrorList.ElementType.Error,
                                            ErrorList._MessageCode9, Args);
                                    }
                                    else
                                    {
                                        List<string> Args = new List<string>();
                                        Args.Add(componentName);
                                        Args.Add(TargetName);
                                        ErrorMessages.AddOccurence(ErrorList.ElementType.Info, 
                                            ErrorList._MessageCode110,
                                            Args);
                                    }
                            }

                        }
                    }
                }
            }
        }
        // ===========================================================
        /// <summary>
        /// Retreive the version of the installed component in the installed component database. If the component
        /// is not installed then the version is undefined (string.empty) and the method retrun false.
        /// </summary>
        /// <param name="componentName">Name of the installed compoenent to be found.</param>
        /// <param name="version">Version of the found component if the compoenent was found.</param>
        /// <returns>Returns false, if the version could not have been found.</returns>
        private bool InstalledComponentVersion(string componentName, out string version)
        {
            bool Answer = false;
            version = string.Empty;
            XmlNodeList NodeList;

            string selection = _SelectName.Replace(InstallationParser._ReplaceTokenName1,
                 componentName);

             string Path = _ComponentPath + selection;

            // Reads the baseline. When several entries share the name, the first one's version is
            // returned.
            NodeList = InstallationDatabase.SelectNodes(Path);

            if (NodeList.Count > 0)
            {
                version = NodeList[0].Attributes[_Version].Value;
                Answer = true;
            }

            return (Answer);
        }

        // ===========================================================

        public void CheckInstalledDatabase()
        {
            // Applies rule 2 to every installed component against every installed package,
            // searching each package once per component.
            XmlNodeList ComponentList = InstallationDatabase.SelectNodes(_ComponentPath);
            XmlNodeList Packagelist = InstallationDatabase.SelectNodes(_InstalledDBRoot + 
                _PackagesNode + _PackageNode);

            foreach (XmlNode Component in ComponentList)
            {
                string Name = Component.Attributes[_Name].Value;
                string Version = Component.Attributes[_Version].Value;

                // CheckRule2 takes a List, so the package node list is copied into a new list for
                // each component.
                List<XmlNode> Package = new List<XmlNode>();

                foreach (XmlNode Pk in Packagelist)
                {
                    Package.Add(Pk);
                }

                CheckRule2(Name, Version, Package);
            }
        }

        // ===========================================================
        private void InstallComponentInBaseProduct(string name, string version,
            XmlDocument baseProduct, InstallationParser.InstallType installType)
        {
            // The Components element must exist in baseProduct; a new entry is appended under it
            // as a Component element with name and version attributes.
            XmlNode ProductBase = baseProduct.SelectSingleNode(_InstalledDBRoot +
                _ComponentsNode);

            // If new install, add the new component in the list of component.
            if (installType == InstallationParser.InstallType.New)
            {
                XmlElement componentNode =
                    baseProduct.CreateElement(InstallationParser._RelativeComponentNode);
                XmlAttribute Name = baseProduct.CreateAttribute(_Name);
                Name.Value = name;
                XmlAttribute Version = baseProduct.CreateAttribute(_Version);
                Version.Value = version;
                componentNode.Attributes.Append(Name);
                componentNode.Attributes.Append(Version);
                ProductBase.AppendChild(componentNode);
            }

            // if update, update the version number of the component node
            if (installType == InstallationParser.InstallType.Update)
            {
                // An update only rewrites the version attribute of the first component with that
                // name.
                string Selection = _InstallComponent.Replace(InstallationParser._ReplaceTokenName1, name);

                XmlNode Component = baseProduct.SelectSingleNode(Selection); 
                
                Component.Attributes[InstallationParser._Version].Value = version;
            }

        }

        // ===========================================================
        private void InstallPackageInBaseProduct(XmlNode packageElement,
            XmlDocument baseProduct, InstallationParser.InstallType installType)
        {
            XmlNode ProductBase = baseProduct.SelectSingleNode(_InstalledDBRoot +
                InstallationParser._PackagesNode);

            // ImportNode makes a deep copy owned by baseProduct, which is needed because
            // packageElement belongs to another document.
            XmlNode ImportNode = baseProduct.ImportNode(packageElement, true);

            // If new install, add the new package in the list of packages.
            if (installType == InstallationParser.InstallType.New)
            {
                ProductBase.AppendChild(ImportNode);
            }

            if (installType == InstallationParser.InstallType.Update)
            {
                string selection = _InstallPackage.Replace(InstallationParser._ReplaceTokenName1, packageElement.Attributes[InstallationParser._Name].Value);

                XmlNode package = baseProduct.SelectSingleNode(selection);

                // Update swaps the first package with the same name for the copy, replacing its
                // components and dependences as well.
                ProductBase.ReplaceChild(ImportNode, package);

            }
        }

        // ===========================================================
        public string GetErrorListString()
        {
            return (ErrorMessages.DumpToString());
        }

        /// <summary>
        /// ErrorList.DumpToXml appends a declaration and an ErrorsTable root, and a document holds
        /// only one root element, so xmlDoc must be empty. ConsistencyChecker clears its document
        /// before the same call.
        /// </summary>
        public void GetErrorListXMLDocument(XmlDocument xmlDoc)
        {
            ErrorMessages.DumpToXml(xmlDoc);
        }

        // ===========================================================
        public ErrorList GetErrorMessages()
        {
            // Returns the parser's own list, not a copy, so entries from later checks on this
            // parser also appear in it.
            return (ErrorMessages);
        }
        // ===========================================================
        internal void removeComponent()
        {
            // Reads the component document's /MSI/Package/Components entries and deletes each
            // entry with a matching name and version from the working copy. Entries installed in
            // another version, and the package itself, stay in place.
            XmlNodeList componentNodes = componentToInstall.SelectNodes(_InstRootNode + _PackageNode +
                _ComponentsNode + _ComponentNode);

            foreach (XmlNode componentNode in componentNodes)
            {
                string componentSelector = (_ComponentPath +
                        _SelectNameandVersion).Replace(_ReplaceTokenName1, 
                        componentNode.Attributes[_Name].Value);

                componentSelector = componentSelector.Replace(_ReplaceTokenVersion1, 
                    componentNode.Attributes[_Version].Value);

                // Searches the working copy, so removals made earlier in the loop are already
                // applied.
                XmlNode installedComponentNode = NewInstallationDatabase.SelectSingleNode(
                    componentSelector);

                if (installedComponentNode != null)
                {
                    installedComponentNode.ParentNode.RemoveChild(installedComponentNode);
                }

            }
        }
        /// <summary>
        /// The values match the sign of Version.CompareTo, which CompareVersion relies on when
        /// mapping its answer.
        /// </summary>
        private enum CompareVersionResultCode { less = -1, equal = 0, greater = 1 }
        private enum InstallType { Update, New }

    }
}
