/*
 * Turns an F1 key press anywhere in the application into a help request carrying an id found on or
 * above the control under that message. PreFilterMessage maps the window handle to a Control and
 * picks the id by the control's kind: a grid cell value, the selected tab's tag, an enclosing
 * panel's tag, or the nearest ancestor tag. Grid ids go to the by-parameter event when it has
 * handlers. Other ids go through OnDisplayHelpRequest to the constructor's handler and any added
 * through DisplayHelpEvents.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Syncfusion.Windows.Forms.Grid;
using Syncfusion.Windows.Forms.Grid.Grouping;
using Syncfusion.Grouping;
using CommonTools.Application;
using System.Data;

using GUILibraryInterfaces.Architecture;
using Constants = CommonDomain.HelpManager.Common.Constants;

namespace HMIManager.HelpManager
{
	public class HelpFilter : IMessageFilter
	{
		private ActionEventHandler displayHelpHandler;
		/// <summary>
		/// Only the grid branch of PreFilterMessage invokes this, and only when it has at least one
		/// handler.
		/// </summary>
		private ActionEventHandler displayHelpbyParameter;
	   private readonly IntPtr _F1_KEY = new IntPtr(0x70);
		
	   public event ActionEventHandler DisplayHelpEvents
		{
			add	{ displayHelpHandler += value; }
			remove	{ displayHelpHandler -= value; }
		}

		public event ActionEventHandler DisplayHelpByParameterEvent
		{
			add { displayHelpbyParameter += value; }
			remove { displayHelpbyParameter -= value; }
		}

		public HelpFilter(ActionEventHandler displayHandler)
		{
			displayHelpHandler = displayHandler;
		}

		[System.Security.Permissions.EnvironmentPermissionAttribute(System.Security.Permissions.SecurityAction.LinkDemand, Unrestricted = true)]
		public bool PreFilterMessage(ref Message m)
		{
			int msgId = m.Msg;
			// Only the F1 key press is handled, every other message passes through.
			if( msgId == (int)Constants.WindowsMessages.WM_KEYDOWN && m.WParam == _F1_KEY )
			{
				IntPtr handle = m.HWnd;

				// FromHandle only matches a control's own window; FromChildHandle walks up the
				// handle's parent windows until one belongs to a control.
				Control ctrl = Control.FromHandle( handle ) ;
				if( ctrl == null )
				{
					ctrl = Control.FromChildHandle( handle ) ;

					if( ctrl == null )
						return false ;
				}

				string result = "" ;
				string paramId = "";
				//HandleParameterpid
				if(ctrl is GridTableControl)
				{
					// If this yields an id but no by-parameter handler is attached, execution
					// falls through to the generic handler below with the same id.
					result = GenerateDeviceIDFromGridCellControl( ctrl ) ;
					paramId = GetDeviceIDFromGridCtrl(ctrl);
					if (!string.IsNullOrEmpty(result) && displayHelpbyParameter != null)
					{
						// Example: a cell id "A12" and a panel tag "P3" are sent as "A12æP3".
						displayHelpbyParameter(result + "æ" + paramId);
						return true;
					}
				}
				else if( ctrl is TabControl )
				{
					result = GetDeviceIDFromTabCtrl ( ctrl ) ;
				}
				else if( ctrl.Parent is GUILibraryInterfaces.DialogBox.CommandBar )
				{
					result = GetDeviceIDFromPanel(ctrl.Parent) ;
				}
				else if( ctrl is GUILibraryInterfaces.BaseClassContainer.ReferencedPanelContainer )
				{
					if( ctrl.Controls.Count > 0 && ctrl.Controls[0] is GUILibraryInterfaces.BaseClassContainer.PanelContainer && ctrl.Controls[ 0 ].Tag != null )
						result = ctrl.Controls[ 0 ].Tag.ToString();

				}
				else if ( ctrl.Parent != null && ctrl.Parent is GridTableControl )
				{
					result = GetDeviceIDFromGridCtrl( ctrl );
				}
				else 
				{
					// An unnamed control is replaced by its parent, so the tag search starts one
					// level higher.
					if ( string.IsNullOrEmpty( ctrl.Name ) )
						ctrl = ctrl.Parent ;

					// handles Innerparam for sw bar and help bar
					ctrl = GetParent(ctrl);
					
					if( ctrl != null && ctrl.Tag != null && !string.IsNullOrEmpty( ctrl.Tag.ToString() )) 
					{
						result = ctrl.Tag.ToString();	
					}
					else
					{
						return false;
					}
				}

				if( !string.IsNullOrEmpty( result ) )
				{
					OnDisplayHelpRequest( result);
					return true ;
				}
				
			}

			return false;
		}

		/// <summary>
		/// Recursive walk up the Parent chain, starting with ctrl itself. It returns the first
		/// control whose Tag renders as a non-empty string, or null once it passes the top-level
		/// control.
		/// </summary>
		private Control GetParent(Control ctrl)
		{
			if (ctrl == null)
			{
				return null;
			}

		   if (ctrl.Tag != null && !string.IsNullOrEmpty(ctrl.Tag.ToString()))
		   {
		      return ctrl;
		   }

		   return GetParent(ctrl.Parent);
		}

		/// <summary>
		/// Climbs parents until it reaches a FunctionalPanel or PanelContainer and returns that
		/// control's tag text, or an empty string when that tag is null.
		/// </summary>
		private string GetDeviceIDFromPanel( Control ctrl )
		{
			string result ;

			if(	! ( ctrl is GUILibraryInterfaces.FunctionalPanel.FunctionalPanel ) &&
				! ( ctrl is GUILibraryInterfaces.BaseClassContainer.PanelContainer ) )
			{
				result = GetDeviceIDFromPanel(ctrl.Parent);
			}
			else
				result = ctrl.Tag != null ? ctrl.Tag.ToString() : "" ;

			return result  ;

		}

		private string GetDeviceIDFromTabCtrl( Control ctrl)
		{
			// Returns an empty id when no tab is selected or the selected tab has no tag.
			if( ( ( TabControl ) ctrl ).SelectedTab == null || ( ( TabControl ) ctrl ).SelectedTab.Tag == null )
				return "" ;
			return ( ( TabControl ) ctrl ).SelectedTab.Tag.ToString();
		}	

		private string GetDeviceIDFromGridCtrl( Control ctrl)
		{
			return GetDeviceIDFromPanel( ctrl) ;
		}

		private string GenerateDeviceIDFromGridCellControl( Control ctrl )
		{
			string result = "";
			GridTableControl grid = ( GridTableControl ) ctrl ;
			GridCurrentCell currentCell = grid.GetNestedCurrentCell();
			GridTable table = grid.Table;
			if( table.Records.Count > 0 )
			{
				// Only the nested tables of the first top-level record are searched.
				Record selectedRecord = FindSelectedRecords( table.Records[ 0 ].NestedTables, currentCell );
				if( selectedRecord != null )
					result = ( ( DataRowView )selectedRecord.GetData() ).Row[ 3 ].ToString();
				else
				{
					// With no matching record, the current cell moves to column 1 of its row and
					// that cell's displayed text becomes the id. The result stays empty if the
					// move is refused.
					bool bSelected =	currentCell.MoveTo( currentCell.RowIndex, 1 );
					if( bSelected )
						result = currentCell.Renderer.ControlText;
				}
			}

			return result ;
		}

		/// <summary>
		/// Depth-first search over nested tables whose Info contains the node-table name. A record
		/// whose column 3 equals the current cell text yields the first record of its leaf table. A
		/// matching record with an empty leaf table is skipped without descending, any other record
		/// is searched recursively, and null means nothing matched.
		/// </summary>
		private Record FindSelectedRecords( NestedTablesCollection tables, GridCurrentCell currentCell )
		{
		   string nodeTable = "ExtPSGridGrouping_NodeTable";
		   string leafTable = "ExtPSGridGrouping_LeafTable";

			Record selectedRecord = null;
			foreach( NestedTable tbl in tables )
			{
			   if (!tbl.Info.Contains(nodeTable))
			      continue;

				foreach( Record rec in tbl.Records )
				{
					DataRowView datarow = ( DataRowView )rec.GetData();
					if( Equals( datarow.Row[ 3 ], currentCell.Renderer.ControlText ) )
					{
						if(rec.NestedTables[ leafTable ].Records.Count <= 0 )
							continue;

						selectedRecord = rec.NestedTables[ leafTable ].Records[ 0 ];
						break;
					}
					selectedRecord = FindSelectedRecords( rec.NestedTables, currentCell );
					if( selectedRecord != null )
						break;
				}
				if( selectedRecord != null )
					break;
			}		
			return selectedRecord;
		}

		private string SetDisplayHelpParams( string TagValue )
		{
			// Splits on ';' and returns the first segment starting with "HHID" minus its first
			// five characters, so "HHID:42" gives "42"; null when no segment starts that way.
			string[] HelpParams = TagValue.Split (';');
			foreach( string param in HelpParams )
			{
				if( param.Contains( "HHID" ) )
				{
					if( param.StartsWith( "HHID", StringComparison.Ordinal ) )
					{
						return param.Remove( 0, 5 );
					}
				}
			}
			return null;
		}

		public delegate string GetHHIDFromPMDelegate( string paramId );

		public void OnDisplayHelpRequest( string DeviceID)
		{
			if( displayHelpHandler != null )
			   displayHelpHandler( DeviceID );
		}	     		
	}//End of class
}
