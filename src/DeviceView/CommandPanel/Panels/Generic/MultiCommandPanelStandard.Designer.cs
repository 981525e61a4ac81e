using System;
using System.Collections.Generic;
using System.Windows.Forms;
using GUILibraryInterfaces.BaseClassContainer;

namespace DeviceView.CommandPanel.Panels.Generic
{
	public class MultiCommandPanelStandard : MultiCommandPanelBase
	{
		#region Private

		private class CommandPanelItem
		{
			private readonly ICommandPanel commandPanel;

			private readonly ListBox listBox;

			public CommandPanelItem(ICommandPanel commandPanel, ListBox listBox)
			{
				this.commandPanel = commandPanel;
				this.listBox = listBox;
				this.commandPanel.TitleChanged += TitleChangeHandler;
			}

			public void Detach()
			{
				this.commandPanel.TitleChanged -= TitleChangeHandler;
			}

			~CommandPanelItem()
			{
				this.commandPanel.TitleChanged -= TitleChangeHandler;
				// destructor will be invoked on object destruction
				// this prevents referencing an undefined object on event invocation
			}

			public ICommandPanel CommandPanel
			{
				get
				{
					return commandPanel;
				}
			}

			public override string ToString()
			{
				return commandPanel.Title;
			}

			public void TitleChangeHandler(string title)
			{
				// if the method is invoked from a thread which does not own the handle
				// we must call it again with the Invoke
				if (listBox.InvokeRequired)
				{
					listBox.Invoke(new SetTextDelegate(TitleChangeHandler), title);
					return;
				}

				// the refresh repaints the control so ToString will be called automatically
				listBox.Refresh();
			}
		}

		#endregion

		#region Protected

		protected delegate void SetCommandPanelDelegate(ICommandPanel commandPanel);
		protected delegate void SetTextDelegate(string text);
		protected delegate void SetVoidDelegate();

		#endregion

		#region Private

		private Control currentCommandPanelControl = null;

		private DockStyle currentCommandPanelControlOriginalDockStyle;

		private System.ComponentModel.IContainer components = null;

		private System.Windows.Forms.SplitContainer mainSplitContainer;

		private System.Windows.Forms.ListBox commandPanelsListBox;

		private System.Windows.Forms.Panel commandPanelsPanel;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#endregion

		#region Constructors

		public MultiCommandPanelStandard()
		{
			InitializeComponent();
			commandPanelsListBox.Enabled = !IsActive;
		}

		#endregion

		#region Component Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.mainSplitContainer = new System.Windows.Forms.SplitContainer();
			this.commandPanelsListBox = new System.Windows.Forms.ListBox();
			this.commandPanelsPanel = new System.Windows.Forms.Panel();
			this.mainSplitContainer.Panel1.SuspendLayout();
			this.mainSplitContainer.Panel2.SuspendLayout();
			this.mainSplitContainer.SuspendLayout();
			this.SuspendLayout();
			// 
			// mainSplitContainer
			// 
			this.mainSplitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
			this.mainSplitContainer.Location = new System.Drawing.Point(0, 0);
			this.mainSplitContainer.Margin = new System.Windows.Forms.Padding(0);
			this.mainSplitContainer.Name = "mainSplitContainer";
			// 
			// mainSplitContainer.Panel1
			// 
			this.mainSplitContainer.Panel1.Controls.Add(this.commandPanelsListBox);
			// 
			// mainSplitContainer.Panel2
			// 
			this.mainSplitContainer.Panel2.Controls.Add(this.commandPanelsPanel);
			this.mainSplitContainer.Size = new System.Drawing.Size(1010, 120);
			this.mainSplitContainer.SplitterDistance = 150;
			this.mainSplitContainer.TabIndex = 0;
			// 
			// commandPanelsListBox
			// 
			this.commandPanelsListBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.commandPanelsListBox.FormattingEnabled = true;
			this.commandPanelsListBox.Location = new System.Drawing.Point(0, 0);
			this.commandPanelsListBox.Margin = new System.Windows.Forms.Padding(0);
			this.commandPanelsListBox.Name = "commandPanelsListBox";
			this.commandPanelsListBox.Size = new System.Drawing.Size(336, 108);
			this.commandPanelsListBox.Sorted = true;
			this.commandPanelsListBox.TabIndex = 0;
			this.commandPanelsListBox.SelectedIndexChanged += new System.EventHandler(this.commandPanelsListBox_SelectedIndexChanged);
			// 
			// commandPanelsPanel
			// 
			this.commandPanelsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.commandPanelsPanel.Location = new System.Drawing.Point(0, 0);
			this.commandPanelsPanel.Name = "commandPanelsPanel";
			this.commandPanelsPanel.Size = new System.Drawing.Size(670, 120);
			this.commandPanelsPanel.TabIndex = 0;
			// 
			// MultiCommandPanelStandard
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.mainSplitContainer);
			this.Name = "MultiCommandPanelStandard";
			this.PSWidgetIdentifer.AttributeName = "";
			this.PSWidgetIdentifer.AttributeType = "";
			this.mainSplitContainer.Panel1.ResumeLayout(false);
			this.mainSplitContainer.Panel2.ResumeLayout(false);
			this.mainSplitContainer.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		#endregion

		#region Methods

		private void RemoveCurrentCommandPanel()
		{
			if (InvokeRequired)
			{
				Invoke(new SetVoidDelegate(RemoveCurrentCommandPanel));
				return;
			}

			if (currentCommandPanelControl != null)
			{
				currentCommandPanelControl.Enabled = false;
				commandPanelsPanel.Controls.Remove(currentCommandPanelControl);
				currentCommandPanelControl.Dock = currentCommandPanelControlOriginalDockStyle;
				currentCommandPanelControl = null;
			}
		}

		private void ClearCommandPanelItems()
		{
			foreach (var item in commandPanelsListBox.Items)
			{
				var panelItem = item as CommandPanelItem;
				if (panelItem != null)
				{
					panelItem.Detach();
				}
			}
			commandPanelsListBox.Items.Clear();
		}

		private void SetCurrentCommandPanel(ICommandPanel commandPanel)
		{
			// if the method is invoked from a thread which does not own the handle
			// we must call it again with the Invoke
			if (InvokeRequired)
			{
				Invoke(new SetCommandPanelDelegate(SetCurrentCommandPanel), commandPanel);
				return;
			}

			if (commandPanel != null)
			{
				commandPanel.Enabled = true;
				var commandPanelControl = commandPanel.CommandPanelControl;
				if (commandPanelControl != null)
				{
					currentCommandPanelControlOriginalDockStyle = commandPanelControl.Dock;
					commandPanelsPanel.Controls.Add(commandPanelControl);
					commandPanelControl.Dock = DockStyle.Fill;
					currentCommandPanelControl = commandPanelControl;
				}
			}
		}

		#endregion

		#region Properties

		protected override void OnActivatedChanged()
		{
			commandPanelsListBox.Enabled = !IsActive;
			base.OnActivatedChanged();
		}

		#endregion

		#region IPanelContainer Members

		public override void BuildLayout(string context)
		{
			// base method must be called first to store information
			// which is necessary for child creation in the next part of this method
			base.BuildLayout(context);

			var commandPanelsTemp = CommandPanels;

			// Call the method on panel children
			foreach (var commandPanel in commandPanelsTemp)
			{
				var commandPanelContainer = commandPanel as IPanelContainer;

				if (commandPanelContainer != null)
				{
					commandPanelContainer.BuildLayout(context);
				}
			}

			RemoveCurrentCommandPanel();

			ClearCommandPanelItems();
			
			// to have only one Refresh what is a lot faster
			commandPanelsListBox.BeginUpdate();

			foreach (var commandPanel in commandPanelsTemp)
			{
				commandPanelsListBox.Items.Add(new CommandPanelItem(commandPanel, commandPanelsListBox));
			}

			// Refresh only once
			commandPanelsListBox.EndUpdate();

			if (commandPanelsTemp.Count > 0)
			{
				commandPanelsListBox.SelectedIndex = 0;
			}
		}

		public override void DestroyLayout()
		{
			RemoveCurrentCommandPanel();

			ClearCommandPanelItems();

			var commandPanelsTemp = CommandPanels;

			// Call the method on panel children
			foreach (var commandPanel in commandPanelsTemp)
			{
				var panelContainer = commandPanel as IPanelContainer;

				if (panelContainer != null)
				{
					panelContainer.DestroyLayout();
				}
			}
			
			base.DestroyLayout();
		}

		#endregion

		#region Events

		private void commandPanelsListBox_SelectedIndexChanged(object sender, EventArgs eventArguments)
		{
			RemoveCurrentCommandPanel();

			var item = commandPanelsListBox.SelectedItem as CommandPanelItem;

			if (item != null)
			{
				var commandPanel = item.CommandPanel;
				SetCurrentCommandPanel(commandPanel);
			}
		}

		#endregion
	}
}
