/*
 * Mirrors a hierarchy of parameter groups into an owner-drawn tree, pairing each tree node with a
 * TreeViewStructureNode that holds its areas, styles and selection, expansion and drag flags.
 * UpdateByOwner walks the group hierarchy and creates one node per subgroup Id, recording which
 * owner created it so ReleaseByOwner can later remove exactly those nodes. Area value and style
 * change events from the data nodes are pushed onto the UI thread and rendered as node text, label
 * fonts and left or right image indices. Selection, expand and collapse events are checked against
 * the data nodes' flags, and the resulting state is written back to them. Search steps through
 * leaf nodes, continuing after the previous match.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.Globalization;

using ExtGUILibrary.Common;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Groups;

using GUILibrary.Controls.Syncfusion;

using Syncfusion.Drawing;
using Syncfusion.Windows.Forms.Tools;

namespace ExtGUILibrary.Controls.Syncfusion.ExtPSTreeView
{
	public partial class ExtPSTreeView : GUILibrary.Controls.Syncfusion.PSTreeView
	{
		#region Nested Types

		/// <summary>
		/// Raised by scanAllNodes for each subgroup that already has a tree node, with the subgroup
		/// it was built from.
		/// </summary>
		public delegate void NodeRegisterEventHandler(ExtPSTreeView treeview, TreeNodeAdv subNode, IGroup configGroup);

		/// <summary>
		/// Raised by ReleaseByOwner with the group Id (the node's Tag) of each node it is about to
		/// remove.
		/// </summary>
		public delegate void NodeUnregisterEventHandler(string groupId);

		private delegate void InvokeAreaStyleChanged(Object sender, AreaChangedEventArgs e);

		private delegate void InvokeAreaValueChanged(Object sender, AreaChangedEventArgs e);

		private delegate void DisposeDelegate(Boolean disposing);

		#endregion Nested Types

		#region Fields

		/// <summary>
		/// Lets Dispose unhook the event handlers and reset the drag settings only once, even if
		/// Dispose runs several times.
		/// </summary>
		private Boolean m_bDisposed;

		/// <summary>
		/// Optional resolver from a configured bitmap path to a full path; when it is null, paths
		/// are used as given.
		/// </summary>
		private KernelGetFullAbsoluteBitmapsPath GetFullAbsoluteBitmapsPath;

		/// <summary>
		/// Id of the last leaf node that Search examined; the next Search with the same value
		/// resumes after it.
		/// </summary>
		private String m_currentSearchNodeId = String.Empty;

		private String m_currentSearchValue = String.Empty;

		/// <summary>
		/// Owner Id to the nodes that owner created; an owner's key must exist before
		/// CreateAndUpdateNode runs for it.
		/// </summary>
		private readonly Dictionary<String, IList<TreeNodeAdv>> m_treeViewNodeOwners = new Dictionary<String, IList<TreeNodeAdv>>();

		/// <summary>
		/// Group Id to tree node; Ids are unique across all owners, so a group already shown by one
		/// owner is reused rather than added again.
		/// </summary>
		private readonly Dictionary<String, TreeNodeAdv> m_treeViewNodeControls = new Dictionary<String, TreeNodeAdv>();

		/// <summary>
		/// Tree node to its data node; nodes missing here are ignored by every event handler.
		/// </summary>
		private Dictionary<TreeNodeAdv, TreeViewStructureNode> m_dataNodes = new Dictionary<TreeNodeAdv, TreeViewStructureNode>();

		private Dictionary<String, StyleApplicationSetting> m_styleApplications = new Dictionary<String, StyleApplicationSetting>();

		/// <summary>
		/// Height each node had before HideNode set it to 0, so it can be restored when the node is
		/// shown again.
		/// </summary>
		private Dictionary<TreeNodeAdv, Int32> m_hiddenNodeHeights = new Dictionary<TreeNodeAdv, Int32>();

		#endregion Fields

		#region Construction / Destruction

		/// <summary>
		/// Both image lists share m_imageList, so an index returned by GetImageIndex is valid for
		/// left and right images alike.
		/// </summary>
		public ExtPSTreeView(KernelGetFullAbsoluteBitmapsPath getFullAbsoluteBitmapsPath, String treeViewBackgroundImagePathName)
		{
			InitializeComponent();
			LeftImageList = m_imageList;
			RightImageList = m_imageList;
			GetFullAbsoluteBitmapsPath = getFullAbsoluteBitmapsPath;
			FullRowSelect = true;
			// Selected rows get a transparent background here; the visible selection color comes
			// from each node's own Background, set through SetLabelFont.
			SelectedNodeBackground = new BrushInfo(Color.Transparent);
			InactiveSelectedNodeBackground = SelectedNodeBackground;
			OwnerDrawNodes = true;
			KeepDragCapturePoint = true;
			AllowDrop = true;
			SelectionMode = TreeSelectionMode.MultiSelectSameParent;

			// Synchronize local and graphic selection
			BeforeSelect += new TreeNodeAdvBeforeSelectEventHandler(ExtPSTreeView_BeforeSelect);
			AfterSelect += new EventHandler(ExtPSTreeView_AfterSelect);
			BeforeExpand += new TreeViewAdvCancelableNodeEventHandler(ExtPSTreeView_BeforeExpand);
			AfterExpand += new TreeViewAdvNodeEventHandler(ExtPSTreeView_AfterExpand);
			BeforeCollapse += new TreeViewAdvCancelableNodeEventHandler(ExtPSTreeView_BeforeCollapse);
			AfterCollapse += new TreeViewAdvNodeEventHandler(ExtPSTreeView_AfterCollapse);
			Click += new System.EventHandler(ExtPSTreeView_Click);
			ItemDrag += new ItemDragEventHandler(ExtPSTreeView_ItemDrag);
			BeforeNodePaint += new TreeNodeAdvPaintEventHandler(ExtPSTreeView_BeforeNodePaint);

			// The background image path is resolved the same way as node bitmaps; a missing or
			// unreadable file leaves the control without a background image.
			if (GetFullAbsoluteBitmapsPath != null)
			{
				treeViewBackgroundImagePathName = GetFullAbsoluteBitmapsPath(treeViewBackgroundImagePathName);
			}
			try
			{
				if (System.IO.File.Exists(treeViewBackgroundImagePathName))
				{
					BackgroundImage = Image.FromFile(treeViewBackgroundImagePathName);
					BackgroundImageLayout = ImageLayout.Zoom;
				}
			}
			catch (System.OutOfMemoryException)
			{ }
			catch (System.IO.FileNotFoundException)
			{ }
			catch (System.ArgumentException)
			{ }
		}

		/// <summary>
		/// A call from another thread is marshalled synchronously to the UI thread before any
		/// handler is removed.
		/// </summary>
		protected override void Dispose(Boolean disposing)
		{
			if (InvokeRequired)
			{
				Invoke(new DisposeDelegate(Dispose), disposing);
			}
			else
			{
				if (!m_bDisposed)
				{
					BeforeSelect -= new TreeNodeAdvBeforeSelectEventHandler(ExtPSTreeView_BeforeSelect);
					AfterSelect -= new EventHandler(ExtPSTreeView_AfterSelect);
					BeforeExpand -= new TreeViewAdvCancelableNodeEventHandler(ExtPSTreeView_BeforeExpand);
					AfterExpand -= new TreeViewAdvNodeEventHandler(ExtPSTreeView_AfterExpand);
					BeforeCollapse -= new TreeViewAdvCancelableNodeEventHandler(ExtPSTreeView_BeforeCollapse);
					AfterCollapse -= new TreeViewAdvNodeEventHandler(ExtPSTreeView_AfterCollapse);
					Click -= new System.EventHandler(ExtPSTreeView_Click);
					ItemDrag -= new ItemDragEventHandler(ExtPSTreeView_ItemDrag);
					BeforeNodePaint -= new TreeNodeAdvPaintEventHandler(ExtPSTreeView_BeforeNodePaint);

					OwnerDrawNodes = false;
					KeepDragCapturePoint = false;
					AllowDrop = false;
					m_bDisposed = true;
				}
				// Runs on every call, including repeated ones, even though the unhooking above
				// runs only once.
				base.Dispose(disposing);
			}
		}

		#endregion Construction / Destruction

		#region Exported events

		/// <summary>
		/// ClickedNode is set before this is raised, so handlers can read the node that was
		/// clicked.
		/// </summary>
		public event EventHandler AfterClick;
		
		public event NodeRegisterEventHandler NodeRegister;

		public event NodeUnregisterEventHandler NodeUnregister;

		#endregion Exported events

		#region Exported properties

		public TreeNodeAdv ClickedNode { get; private set; }

		/// <summary>
		/// Returns a new list on each call, so callers can't change the Id map through it.
		/// </summary>
		public IList<String> NodeIdList { get { return new List<String>(m_treeViewNodeControls.Keys); } }

		public IList<TreeNodeAdv> NodeList { get { return new List<TreeNodeAdv>(m_treeViewNodeControls.Values); } }

		#endregion Exported properties

		#region Exported methods

		public Boolean SelectNode(String nodeId)
		{
			Boolean bSelected = false;

			if (m_treeViewNodeControls.ContainsKey(nodeId))
			{
				bSelected = SelectNode(m_treeViewNodeControls[nodeId]);
			}
			return bSelected;
		}

		/// <summary>
		/// If some node is already selected and this node allows multi-selection, it is added to
		/// the selection; otherwise it replaces it. The result reports whether the node really
		/// ended up selected, since ExtPSTreeView_BeforeSelect can cancel the change.
		/// </summary>
		public Boolean SelectNode(TreeNodeAdv node)
		{
			Boolean bSelected = false;

			if (m_dataNodes.ContainsKey(node))
			{
				if (SelectedNodes.Count > 0 && m_dataNodes[node].MultiSelection)
				{
					SelectedNodes.Add(node);
					bSelected = SelectedNodes.Contains(node);
				}
				else
				{
					SelectedNode = node;
					bSelected = (SelectedNode == node);
				}
			}
			return bSelected;
		}
		public Boolean EnableNode(String nodeId, Boolean bEnable)
		{
			Boolean bEnabled = false;

			if (m_treeViewNodeControls.ContainsKey(nodeId))
			{
				bEnabled = EnableNode(m_treeViewNodeControls[nodeId], bEnable);
			}
			return bEnabled;
		}

		/// <summary>
		/// Disabling clears the Selectable flag, which blocks later selection and collapse, and
		/// drops the node from the current selection. Nodes not created by this control are left
		/// untouched.
		/// </summary>
		public Boolean EnableNode(TreeNodeAdv node, Boolean bEnable)
		{
			Boolean bEnabled = false;

			if (m_dataNodes.ContainsKey(node))
			{
				m_dataNodes[node].Selectable = bEnable;
				if (!bEnable)
				{
					if (m_dataNodes[node].MultiSelection && SelectedNodes.Contains(node))
					{
						SelectedNodes.Remove(node);
					}
					else if (!m_dataNodes[node].MultiSelection && SelectedNode == node)
					{
						SelectedNode = null;
					}
				}
			}
			return bEnabled;
		}

		public Boolean HideNode(String nodeId, Boolean bHide)
		{
			Boolean bHidden = false;

			if (m_treeViewNodeControls.ContainsKey(nodeId))
			{
				bHidden = HideNode(m_treeViewNodeControls[nodeId], bHide);
			}
			return bHidden;
		}

		/// <summary>
		/// Hiding sets the height to 0, which makes SetAreaText blank the text, SetAreaBitmap clear
		/// the images and BeforeNodePaint skip default painting. Showing restores the stored height
		/// and re-renders every area.
		/// </summary>
		public Boolean HideNode(TreeNodeAdv node, Boolean bHide)
		{
			Boolean bHidden = false;

			if (m_dataNodes.ContainsKey(node))
			{
				if (bHide)
				{
					// Only a positive height is saved, so hiding an already hidden node does not
					// overwrite the stored height with 0.
					if (node.Height > 0)
					{
						if (m_hiddenNodeHeights.ContainsKey(node))
						{
							m_hiddenNodeHeights[node] = node.Height;
						}
						else
						{
							m_hiddenNodeHeights.Add(node, node.Height);
						}
					}
					node.Height = 0;
				}
				else
				{
					if (m_hiddenNodeHeights.ContainsKey(node))
					{
						node.Height = m_hiddenNodeHeights[node];
					}
				}
				SetNodeAreasContent(m_dataNodes[node]);

				if (bHide)
				{
					if (m_dataNodes[node].MultiSelection && SelectedNodes.Contains(node))
					{
						SelectedNodes.Remove(node);
					}
					else if (!m_dataNodes[node].MultiSelection && SelectedNode == node)
					{
						SelectedNode = null;
					}
				}
			}
			return bHidden;
		}

		/// <summary>
		/// Creates the owner's node list if needed, then adds nodes for any subgroups not yet
		/// shown, starting at the root collection.
		/// </summary>
		public void UpdateByOwner(String ownerId, IGroup trVStructureGroup)
		{
			if (trVStructureGroup != null)
			{
				if (!m_treeViewNodeOwners.ContainsKey(ownerId))
				{
					m_treeViewNodeOwners.Add(ownerId, new List<TreeNodeAdv>());
				}
				CreateAndUpdateNode(ownerId, trVStructureGroup, Nodes);
			}
		}

		/// <summary>
		/// Does nothing for an owner that UpdateByOwner has not registered.
		/// </summary>
		public void scanAllNodes(String ownerId, IGroup trVStructureGroup)
		{
			if (trVStructureGroup != null && m_treeViewNodeOwners.ContainsKey(ownerId))
			{
				recursiveNodeScan(ownerId, trVStructureGroup, Nodes);
			}
		}

		/// <summary>
		/// Depth-first: stops descending at a subgroup that has no tree node, so nothing below it
		/// is announced.
		/// </summary>
		private void recursiveNodeScan(String ownerId, IGroup rootGroup, TreeNodeAdvCollection rootChildren)
		{
			TreeNodeAdv subNode;

			foreach (IGroup subgroup in rootGroup.GetSubgroups())
			{
				if (m_treeViewNodeControls.ContainsKey(subgroup.Id))
				{
					subNode = m_treeViewNodeControls[subgroup.Id];

					if (NodeRegister != null)
					{
						NodeRegister(this, subNode, subgroup);
					}

					recursiveNodeScan(ownerId, subgroup, subNode.Nodes);
				}
			}
		}

		/// <summary>
		/// Walks the owner's nodes from last to first, so children, which CreateAndUpdateNode adds
		/// after their parent, are removed before their parent. Each node's data node is released
		/// and unhooked before it leaves the tree.
		/// </summary>
		public void ReleaseByOwner(String ownerId)
		{
			if (m_treeViewNodeOwners.ContainsKey(ownerId))
			{
				SelectedNode = null;
				IList<TreeNodeAdv> nodes = m_treeViewNodeOwners[ownerId];
				for (int i = nodes.Count; i > 0; i--)
				{
					TreeNodeAdv child = nodes[i - 1];
					if (m_dataNodes.ContainsKey(child))
					{
						TreeViewStructureNode dataNode = m_dataNodes[child];

						if (NodeUnregister != null)
						{
							NodeUnregister((String)child.Tag);
						}

						dataNode.Release();
						dataNode.AreaValueChanged -= new EventHandler<AreaChangedEventArgs>(tvStructNode_AreaValueChanged);
						dataNode.AreaStyleChanged -= new EventHandler<AreaChangedEventArgs>(tvStructNode_AreaStyleChanged);
						m_dataNodes.Remove(child);
						child.Parent.Nodes.Remove(child);
					}
					// The Id entry is removed even for a node without a data node, so later
					// lookups by that Id fail.
					m_treeViewNodeControls.Remove((String)child.Tag);
				}
				nodes.Clear();
				m_treeViewNodeOwners.Remove(ownerId);
			}
		}

		/// <summary>
		/// The dictionary is kept as given; only node-style entries whose node exists are applied
		/// to that node's data node.
		/// </summary>
		public void UpdateStylesSettings(Dictionary<String, StyleApplicationSetting> styleApplications, ParametersManager.Architecture.IParametersManagerPort pmPort, String modelId)
		{
			m_styleApplications = styleApplications;
			foreach (StyleApplicationSetting styleApplication in styleApplications.Values)
			{
				if (styleApplication.Type == StyleApplicationSetting.eStyleApplicationType.NodeStyleApplication && m_treeViewNodeControls.ContainsKey(styleApplication.NodeId))
				{
					TreeNodeAdv treeNode = m_treeViewNodeControls[styleApplication.NodeId];
					TreeViewStructureNode node = m_dataNodes[treeNode];
					node.SetStyleApplication(styleApplication, pmPort, modelId);
				}
			}
		}

		public Boolean Expand(String nodeId)
		{
			Boolean bExpanded = false;

			if (m_treeViewNodeControls.ContainsKey(nodeId))
			{
				m_treeViewNodeControls[nodeId].Expanded = true;
				bExpanded = true;
			}
			return bExpanded;
		}

		/// <summary>
		/// Only leaf nodes are searched, matching Label case-insensitively with the invariant
		/// culture. With leaves A, B, C and a previous match at B, repeating the same value starts
		/// at index 2 (C); a new value, or a previous Id no longer in the tree, restarts at 0.
		/// </summary>
		public Boolean Search(String dataValue)
		{
			Boolean bFound = false;

			lock (this)
			{
				List<TreeNodeAdv> nodeList = null;

				Int32 nodeIndex;

				if (!m_treeViewNodeControls.ContainsKey(m_currentSearchNodeId) || m_currentSearchValue != dataValue)
				{
					m_currentSearchValue = dataValue;
					nodeIndex = GetNodeRecordList(Nodes, ref nodeList);
				}
				else
				{
					nodeIndex = GetNodeRecordList(Nodes, m_currentSearchNodeId, ref nodeList) + 1;
				}

				for (; nodeIndex < nodeList.Count; ++nodeIndex)
				{
					if (m_dataNodes.ContainsKey(nodeList[nodeIndex]))
					{
						TreeViewStructureNode node = m_dataNodes[nodeList[nodeIndex]];
						// Updated for every leaf examined, not only for matches.
						m_currentSearchNodeId = node.Id;

						if (node.Selectable && node.Label.ToLower(CultureInfo.InvariantCulture).Contains(dataValue.ToLower(CultureInfo.InvariantCulture)))
						{
							bFound = true;
							// The match replaces the current selection as if it had been chosen
							// with the mouse.
							SetSelectedNode(new ArrayList() { nodeList[nodeIndex] }, SelectedNodes, TreeViewAdvAction.ByMouse, true, true);

							break;
						}
					}
				}
			}
			// When nothing matches, the next search restarts from the first leaf and the selection
			// is cleared.
			if (!bFound)
			{
				m_currentSearchNodeId = String.Empty;
				SetSelectedNode(new ArrayList(), SelectedNodes, TreeViewAdvAction.ByMouse, true, true);
			}

			return bFound;
		}

		public Boolean Collapse(String nodeId)
		{
			Boolean bCollapsed = false;

			if (m_treeViewNodeControls.ContainsKey(nodeId))
			{
				m_treeViewNodeControls[nodeId].Expanded = false;
				bCollapsed = true;
			}
			return bCollapsed;
		}

		#endregion Exported methods

		#region Non-exported methods

		/// <summary>
		/// Zero-height (hidden) nodes are marked handled so the default painting is skipped. A
		/// selected node's text color comes from its label area's style, or from the control's
		/// ForeColor when there is no label or no style.
		/// </summary>
		private void ExtPSTreeView_BeforeNodePaint(object sender, TreeNodeAdvPaintEventArgs e)
		{
			if (m_dataNodes.ContainsKey(e.Node))
			{
				if (e.Node.Height == 0)
				{
					e.Handled = true;
				}
				if (e.Selected)
				{
					StyleDefinitionSetting labelStyle = null;

					Int32 labelDataIndex = m_dataNodes[e.Node].LabelIndex;

					if (labelDataIndex >= 0)
					{
						labelStyle = m_dataNodes[e.Node].Areas[labelDataIndex].Style;
					}
					if (labelStyle != null)
					{
						e.ForeColor = labelStyle.FontColor;
					}
					else
					{
						e.ForeColor = ForeColor;
					}
				}

			}
		}

		// Supporting node drag'n'drop
		void ExtPSTreeView_ItemDrag(object sender, ItemDragEventArgs e)
		{
			// Dragging starts only if every dragged node has a data node that allows dragging; one
			// refusing node cancels the whole drag.
			TreeNodeAdv[] nodes = e.Item as TreeNodeAdv[];
			Boolean bNullNodes = true;
			foreach (TreeNodeAdv nodeToDrag in nodes)
			{
				if (!m_dataNodes.ContainsKey(nodeToDrag) || !m_dataNodes[nodeToDrag].DragAllowed)
				{
					bNullNodes = false;
					break;
				}
			}
			if (bNullNodes)
			{
				DoDragDrop(nodes, DragDropEffects.Move | DragDropEffects.Copy);
			}
		}

		// Analyzing click on any node
		void ExtPSTreeView_Click(Object sender, EventArgs e)
		{
			// Only mouse clicks are handled; the node under the pointer is looked up and
			// AfterClick is raised only when one is found.
			MouseEventArgs me = e as MouseEventArgs;
			if (me != null)
			{
				Point p = new Point(me.X, me.Y);
				TreeNodeAdv tn = GetNodeAtPoint(p, true, true);
				if (tn != null)
				{
					ClickedNode = tn;
					if (AfterClick != null)
					{
						AfterClick(this, new EventArgs());
					}
				}
			}
		}

		// Non-selectable nodes cannot be expanded nor collapsed
		private void ExtPSTreeView_BeforeCollapse(Object sender, TreeViewAdvCancelableNodeEventArgs e)
		{
			// Non-selectable nodes can never be collapsed by the user.
			if (m_dataNodes.ContainsKey(e.Node) && !m_dataNodes[e.Node].Selectable)
			{
				e.Cancel = true;
			}
		}

		private void ExtPSTreeView_BeforeExpand(Object sender, TreeViewAdvCancelableNodeEventArgs e)
		{
			// A non-selectable node may still expand when its data node is marked expanded, which
			// lets CreateAndUpdateNode apply the stored expansion.
			if (m_dataNodes.ContainsKey(e.Node) && !m_dataNodes[e.Node].Selectable && !m_dataNodes[e.Node].Expanded)
			{
				e.Cancel = true;
			}
		}

		// Analyzing collapse/expand of a node
		private void ExtPSTreeView_AfterCollapse(Object sender, TreeViewAdvNodeEventArgs e)
		{
			if (m_dataNodes.ContainsKey(e.Node))
			{
				TreeViewStructureNode node = m_dataNodes[e.Node];
				node.Expanded = false;
			}
		}

		private void ExtPSTreeView_AfterExpand(Object sender, TreeViewAdvNodeEventArgs e)
		{
			if (m_dataNodes.ContainsKey(e.Node))
			{
				TreeViewStructureNode node = m_dataNodes[e.Node];
				node.Expanded = true;
				// Selection of children may have been lost while collapsed; this reapplies it from
				// the data nodes' Selected flags.
				SelectChildNodes(e.Node);
			}
		}

		/// <summary>
		/// Cancels the change if any node to be selected is not selectable, or if several nodes are
		/// selected and any of them disallows multi-selection. Nodes without a data node don't
		/// affect the decision.
		/// </summary>
		private void ExtPSTreeView_BeforeSelect(Object sender, TreeViewAdvCancelableSelectionEventArgs args)
		{
			Boolean bCanSelect = true;
			Boolean bSingleSelection = true;

			foreach (TreeNodeAdv node in args.SelectedNodes)
			{
				if (m_dataNodes.ContainsKey(node))
				{
					TreeViewStructureNode dataNode = m_dataNodes[node];
					if (!dataNode.Selectable)
					{
						bCanSelect = false;
					}
					if (!dataNode.MultiSelection)
					{
						bSingleSelection = false;
					}
				}
			}
			if (!bSingleSelection && args.SelectedNodes.Count > 1)
			{
				bCanSelect = false;
			}
			if (bCanSelect)
			{
				// Clears the Selected flag and selection back color on the nodes selected now;
				// ExtPSTreeView_AfterSelect then sets them on the new selection, so this order
				// must be kept.
				SetSelectedNodes(false);
			}
			else
			{
				args.Cancel = true;
			}
		}

		private void ExtPSTreeView_AfterSelect(Object sender, EventArgs e)
		{
			// Sync local and graphic states
			SetSelectedNodes(true);
		}

		/// <summary>
		/// Data nodes may raise this off the UI thread; BeginInvoke queues the update to the UI
		/// thread without blocking the caller.
		/// </summary>
		private void tvStructNode_AreaValueChanged(Object sender, AreaChangedEventArgs e)
		{
			if (InvokeRequired)
			{
				BeginInvoke(new InvokeAreaValueChanged(tvStructNode_AreaValueChanged), sender, e);
			}
			else
			{
				TreeViewStructureNode node = (TreeViewStructureNode)sender;
				SetAreaContent(node, e.Area);
			}
		}
		/// <summary>
		/// Bitmap areas get a new image and string areas a new font and colors; other area types
		/// are ignored.
		/// </summary>
		private void tvStructNode_AreaStyleChanged(Object sender, AreaChangedEventArgs e)
		{
			if (InvokeRequired)
			{
				BeginInvoke(new InvokeAreaStyleChanged(tvStructNode_AreaStyleChanged), sender, e);
			}
			else
			{
				TreeViewStructureNode node = (TreeViewStructureNode)sender;
				StyleDefinitionSetting style = e.Area.Style;
				if (e.Area.Type == eAreaType.Bitmap)
				{
					SetAreaBitmap(node, e.Area, style);
				}
				else if (e.Area.Type == eAreaType.String)
				{
					SetLabelFont(node, e.Area, style);
				}
			}
		}

		/// <summary>
		/// Existing nodes are reused and not added to this owner's list again, but recursion still
		/// continues into them so new subgroups below are created. New nodes are registered in all
		/// three maps and hooked to the data node's events before their content, expansion and
		/// selection are applied.
		/// </summary>
		private void CreateAndUpdateNode(String ownerId, IGroup rootGroup, TreeNodeAdvCollection rootChildren)
		{
			IList<TreeNodeAdv> nodeList = m_treeViewNodeOwners[ownerId];
			IList<IGroup> subgroups = rootGroup.GetSubgroups();
			foreach (IGroup subgroup in subgroups)
			{
				TreeNodeAdv node = null;

				if (m_treeViewNodeControls.ContainsKey(subgroup.Id))
				{
					node = m_treeViewNodeControls[subgroup.Id];
				}
				else
				{
					TreeViewStructureNode dataNode = new TreeViewStructureNode(subgroup.Id, subgroup);

					node = new TreeNodeAdv();
					node.Tag = subgroup.Id;

					m_dataNodes.Add(node, dataNode);

					dataNode.AreaValueChanged += new EventHandler<AreaChangedEventArgs>(tvStructNode_AreaValueChanged);
					dataNode.AreaStyleChanged += new EventHandler<AreaChangedEventArgs>(tvStructNode_AreaStyleChanged);

					m_treeViewNodeControls.Add(subgroup.Id, node);

					nodeList.Add(node);
					rootChildren.Add(node);

					SetNodeAreasContent(dataNode);
					node.Expanded = dataNode.Expanded;
					if (dataNode.Selected)
					{
						// Setting SelectedNode goes through ExtPSTreeView_BeforeSelect, so it may
						// be refused for a non-selectable node.
						SelectedNode = node;
					}
				}
				CreateAndUpdateNode(ownerId, subgroup, node.Nodes);
			}
		}

		/// <summary>
		/// Writes the selection flag to the data nodes of the current graphic selection and
		/// restyles their labels so the selection back color is added or removed.
		/// </summary>
		private void SetSelectedNodes(Boolean bSelected)
		{
			if (SelectedNodes != null)
			{
				foreach (TreeNodeAdv node in SelectedNodes)
				{
					if (m_dataNodes.ContainsKey(node))
					{
						TreeViewStructureNode dataNode = m_dataNodes[node];

						dataNode.Selected = bSelected;
						Int32 labelDataIndex = dataNode.LabelIndex;
						if (labelDataIndex >= 0)
						{
							NodeArea label = dataNode.Areas[dataNode.LabelIndex];
							StyleDefinitionSetting labelStyle = label.Style;
							SetLabelFont(dataNode, label, labelStyle);
						}
					}
				}
			}
		}

		/// <summary>
		/// Recurses through every descendant, including nodes without a data node, adding those
		/// marked Selected that aren't yet selected in the tree.
		/// </summary>
		private void SelectChildNodes(TreeNodeAdv treeNode)
		{
			if (treeNode.HasChildren)
			{
				foreach (TreeNodeAdv child in treeNode.Nodes)
				{
					if (m_dataNodes.ContainsKey(child))
					{
						TreeViewStructureNode dataNode = m_dataNodes[child];
						if (dataNode.Selected && !child.IsSelected)
						{
							SelectedNodes.Add(child);
						}
					}
					SelectChildNodes(child);
				}
			}
		}

		private void SetNodeAreasContent(TreeViewStructureNode node)
		{
			foreach (NodeArea area in node.Areas)
			{
				SetAreaContent(node, area);
			}
		}

		/// <summary>
		/// String areas set the node text and bitmap areas an image from the area's value; other
		/// area types are ignored.
		/// </summary>
		private void SetAreaContent(TreeViewStructureNode parentNode, NodeArea area)
		{
			if (area.Type == eAreaType.String)
			{
				SetAreaText(parentNode, area.Value);
			}
			else if (area.Type == eAreaType.Bitmap)
			{
				SetAreaBitmap(parentNode, area, area.Value);
			}
		}

		/// <summary>
		/// Hidden (zero-height) nodes keep an empty text so they draw nothing.
		/// </summary>
		private void SetAreaText(TreeViewStructureNode parentNode, String textValue)
		{
			TreeNodeAdv node = m_treeViewNodeControls[parentNode.Id];
			if (node.Height == 0)
			{
				node.Text = String.Empty;
			}
			else
			{
				node.Text = textValue;
			}
		}

		/// <summary>
		/// A custom font is built only from a label style with a font name and a positive size;
		/// otherwise the control's font and colors are used. In both cases a selected node's back
		/// color is converted with _GetSelectionBackColor.
		/// </summary>
		private void SetLabelFont(TreeViewStructureNode parentNode, NodeArea area, StyleDefinitionSetting style)
		{
			if (area.Type == eAreaType.String)
			{
				if (style != null && style.Type == StyleDefinitionSetting.eStyleType.LabelStyle && !String.IsNullOrEmpty(style.FontName) && style.FontSize > 0)
				{
					FontStyle fontStyle = FontStyle.Regular;
					Color backColor = style.BackColor;
					if (parentNode.Selected)
					{
						backColor = StyleDefinitionSetting._GetSelectionBackColor(backColor);
					}
					if (style.Bold) { fontStyle |= FontStyle.Bold; }
					if (style.Italic) { fontStyle |= FontStyle.Italic; }
					SetLabelFont(parentNode, 
								 new Font(style.FontName, style.FontSize, fontStyle),
								 style.FontColor, 
								 backColor
								 );
				}
				else
				{
					Color backColor = BackColor;
					if (parentNode.Selected)
					{
						backColor = StyleDefinitionSetting._GetSelectionBackColor(backColor);
					}
					SetLabelFont(parentNode, Font, ForeColor, backColor);
				}
			}
		}

		private void SetLabelFont(TreeViewStructureNode parentNode, Font font, Color textColor, Color backColor)
		{
			TreeNodeAdv node = m_treeViewNodeControls[parentNode.Id];
			node.Font = font;
			node.Background = new BrushInfo(backColor);
			node.TextColor = textColor;
		}

		/// <summary>
		/// Returns the cached index when the path is already a key; otherwise loads the file and
		/// appends it. A failed load returns 0, the first image in the list.
		/// </summary>
		private Int32 GetImageIndex(String bitmapPath)
		{
			Int32 nImageIndex = 0;

			if (!m_imageList.Images.ContainsKey(bitmapPath))
			{
				Image bitmap = null;

				if (GetFullAbsoluteBitmapsPath != null)
				{
					bitmapPath = GetFullAbsoluteBitmapsPath(bitmapPath);
				}

				try
				{
					bitmap = Image.FromFile(bitmapPath);
				}
				catch (System.OutOfMemoryException)
				{ }
				catch (System.IO.FileNotFoundException)
				{ }
				catch (System.ArgumentException)
				{ }
				if (bitmap != null)
				{
					nImageIndex = m_imageList.Images.Count;
					m_imageList.Images.Add(bitmapPath, bitmap);
				}
			}
			else
			{
				nImageIndex = m_imageList.Images.IndexOfKey(bitmapPath);
			}

			return nImageIndex;
		}

		/// <summary>
		/// Without a bitmap style the area's own value is used as the image path.
		/// </summary>
		private void SetAreaBitmap(TreeViewStructureNode parentNode, NodeArea area, StyleDefinitionSetting style)
		{
			if (area.Type == eAreaType.Bitmap)
			{
				if (style == null || style.Type != StyleDefinitionSetting.eStyleType.BmpStyle)
				{
					SetAreaBitmap(parentNode, area, String.Empty);
				}
				else
				{
					SetAreaBitmap(parentNode, area, style.BitmapPath);
				}
			}
		}

		/// <summary>
		/// An empty path falls back to the area's value, and a styled path that yields index 0 is
		/// retried with the area's value.
		/// </summary>
		private void SetAreaBitmap(TreeViewStructureNode parentNode, NodeArea area, String bitmapPath)
		{
			Int32 imageIndex = 0;
			Boolean bDefaultBitmapUsed = false;
			TreeNodeAdv node = m_treeViewNodeControls[parentNode.Id];

			if (node.Height == 0)
			{
				node.ResetLeftImageIndices();
				node.ResetRightImageIndices();
			}
			else
			{
				if (String.IsNullOrEmpty(bitmapPath))
				{
					bitmapPath = area.Value;
					bDefaultBitmapUsed = true;
				}
				imageIndex = GetImageIndex(bitmapPath);
				if (imageIndex == 0 && !bDefaultBitmapUsed)
				{
					imageIndex = GetImageIndex(area.Value);
				}

				// Areas up to the label index map to left images at their own index; areas after
				// it map to right images. With LabelIndex 1, area 0 goes to left[0], area 2 to
				// right[0] and area 3 to right[1].
				Int32 areaIndex = parentNode.Areas.IndexOf(area);
				if (areaIndex > parentNode.LabelIndex)
				{
					Int32 rightAreaIndex = areaIndex - parentNode.LabelIndex - 1;

					node.RightImageIndices = _EnsureImageIndicesArraySize(node.RightImageIndices, rightAreaIndex + 1);
					node.RightImageIndices[rightAreaIndex] = imageIndex;
				}
				else
				{
					Int32 leftAreaIndex = areaIndex;

					node.LeftImageIndices = _EnsureImageIndicesArraySize(node.LeftImageIndices, leftAreaIndex + 1);
					node.LeftImageIndices[leftAreaIndex] = imageIndex;
				}
			}
		}

		/// <summary>
		/// Returns a copy with existing entries kept and new entries 0 when the array is not longer
		/// than size, else returns the same array.
		/// </summary>
		private static Int32[] _EnsureImageIndicesArraySize(Int32[] imageIndices, Int32 size)
		{
			Int32[] newArray = imageIndices;
			if (imageIndices.Length <= size)
			{
				newArray = new Int32[size];
				if (imageIndices.Length > 0)
				{
					imageIndices.CopyTo(newArray, 0);
				}
			}
			return newArray;
		}

		private Int32 GetNodeRecordList(TreeNodeAdvCollection treeNodes, ref List<TreeNodeAdv> nodeList)
		{
			return GetNodeRecordList(treeNodes, null, ref nodeList);
		}

		private Int32 GetNodeRecordList(TreeNodeAdvCollection treeNodes, String nodeId, ref List<TreeNodeAdv> nodeList)
		{
			return GetNodeRecordList(treeNodes, nodeId, 0, ref nodeList);
		}

		/// <summary>
		/// Appends leaf nodes in depth-first order to nodeList and returns the list index of the
		/// leaf whose Tag equals nodeId, or the incoming index (0 from the callers) if none
		/// matches.
		/// </summary>
		private Int32 GetNodeRecordList(TreeNodeAdvCollection treeNodes, String nodeId, Int32 nodeIndex, ref List<TreeNodeAdv> nodeList)
		{
			if (null == nodeList) { nodeList = new List<TreeNodeAdv>(); }

			foreach (TreeNodeAdv node in treeNodes)
			{
				if (!node.HasChildren)
				{
					nodeList.Add(node);
					if (!String.IsNullOrEmpty(nodeId) && node.Tag.ToString() == nodeId)
					{
						nodeIndex = nodeList.IndexOf(node);
					}
				}
				else
				{
					nodeIndex = GetNodeRecordList(node.Nodes, nodeId, nodeIndex, ref nodeList);
				}
			}

			return nodeIndex;
		}

		#endregion Non-exported methods
	}
}
