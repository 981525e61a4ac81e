/*
 * Dialog that gets a factory settings hierarchy as a string from the system device and shows it as
 * a checkable tree. On OK it turns the tree back into XML and passes it to the system device to
 * apply. While the hierarchy is built, the screen acts as the collector of each device's data
 * provider, keyed by device id. BuildLayout must run before OK, since only it loads systemDevice.
 * The subclass replaces just the fetch and apply calls to handle macro configurations the same
 * way.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using GroupHierarchyTools.Screen;
using GroupHierarchyTools.Tools;
using RENLAVO.SysDev.Architecture;
using RENLAVO.SysDev.SystemTools;

namespace RENLAVO.SysDev.Panels
{
	/// <summary>
	/// The screen of the SetFactorySettings function: the factory settings hierarchy of the system device's devices,
	/// groups with check boxes; OK applies the checked groups through the system device ("SYSTEM_DEVICE").
	/// It collects the devices' data providers while the hierarchy is built.
	/// </summary>
	[ToolboxItem(false)]
	public class SetFactorySettingsScreen : GUILibraryInterfaces.DialogBox.PSDialogBoxGeneric, IHierarchyDataProvidersCollector
	{
		/// <summary>
		/// Filled through SetDeviceDataProvider while GetHierarchy runs and cleared along with the
		/// tree, so it holds only the providers of the hierarchy on screen.
		/// </summary>
		private readonly Dictionary<string, IHierarchyDeviceDataProvider> dataProviders = new Dictionary<string, IHierarchyDeviceDataProvider>();
		private readonly ScreenTools screenTools = new ScreenTools();
		private readonly TreeView hierarchyTreeView = new TreeView();
		private readonly Button okButton = new Button();
		protected SystemDeviceBrick systemDevice;

		public SetFactorySettingsScreen()
		{
			this.hierarchyTreeView.CheckBoxes = true;
			this.hierarchyTreeView.Dock = DockStyle.Fill;
			this.okButton.Text = "OK";
			this.okButton.Dock = DockStyle.Bottom;
			this.okButton.DialogResult = DialogResult.OK;
			this.okButton.Click += new EventHandler(this.OnClickOk);
			this.Controls.Add(this.hierarchyTreeView);
			this.Controls.Add(this.okButton);
			this.Size = new global::System.Drawing.Size(400, 300);
			// ScreenTools gets this screen as its data-provider source before InitializeTreeView
			// runs.
			this.screenTools.HierarchyDeviceDataProvidersProvider = this;
			this.screenTools.InitializeTreeView(this.hierarchyTreeView);
		}

		public override void BuildLayout(string context)
		{
			base.BuildLayout(context);
			// systemDevice is read here and not in the constructor, so GetHierarchy and
			// ApplyHierarchy rely on BuildLayout having run. A property value of another type
			// makes the cast throw.
			this.systemDevice = (SystemDeviceBrick)GetPropertyValue("SYSTEM_DEVICE");
			// Any tree and providers from an earlier layout are released first, so a rebuild does
			// not add a second root node.
			this.ReleaseHierarchy();
			TreeNode hierarchy = this.screenTools.BuildHierarchyTreeNode(this.GetHierarchy());
			// A null node leaves the tree empty, and OK then applies nothing.
			if (hierarchy != null)
			{
				this.hierarchyTreeView.Nodes.Add(hierarchy);
				hierarchy.ExpandAll();
			}
		}

		public override void DestroyLayout()
		{
			this.ReleaseHierarchy();
			base.DestroyLayout();
		}

		protected virtual string GetHierarchy()
		{
			return this.systemDevice.GetFactorySettings(this);
		}

		protected virtual void ApplyHierarchy(string hierarchy)
		{
			this.systemDevice.ApplyFactorySettings(hierarchy);
		}

		private void OnClickOk(object sender, EventArgs e)
		{
			// Only the first root node is converted and applied. The dialog closes whether or not
			// anything was applied.
			if (this.hierarchyTreeView.Nodes.Count > 0)
			{
				this.ApplyHierarchy(this.screenTools.GetHierarchyXml(this.hierarchyTreeView.Nodes[0], false));
			}
			this.CloseDialogBox();
		}

		private void ReleaseHierarchy()
		{
			// Each node is handed back to ScreenTools before the collection is cleared. The
			// providers gathered for the old tree are then dropped.
			foreach (TreeNode node in this.hierarchyTreeView.Nodes)
			{
				this.screenTools.DestroyHierarchyTreeNode(node);
			}
			this.hierarchyTreeView.Nodes.Clear();
			this.dataProviders.Clear();
		}

		public void SetDeviceDataProvider(string deviceFullId, IHierarchyDeviceDataProvider deviceDataProvider)
		{
			// The indexer replaces an earlier provider with the same id instead of throwing on a
			// duplicate.
			this.dataProviders[deviceFullId] = deviceDataProvider;
		}

		public IHierarchyDeviceDataProvider GetDeviceDataProvider(string deviceId)
		{
			IHierarchyDeviceDataProvider provider;
			// An unknown id gives null rather than an exception.
			return this.dataProviders.TryGetValue(deviceId, out provider) ? provider : null;
		}
	}

	/// <summary>
	/// The screen of the SetMacroConfigurations function: the same, for the macro configurations.
	/// </summary>
	[ToolboxItem(false)]
	public class SetMacroConfigurationsScreen : SetFactorySettingsScreen
	{
		/// <summary>
		/// Reads the macro configurations instead of the factory settings; the tree building and
		/// the OK flow are inherited unchanged.
		/// </summary>
		protected override string GetHierarchy()
		{
			return this.systemDevice.GetMacroConfigurations(this);
		}

		protected override void ApplyHierarchy(string hierarchy)
		{
			this.systemDevice.ApplyMacroConfigurations(hierarchy);
		}
	}
}
