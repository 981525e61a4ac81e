/*
 * Reads a Group element through the base hierarchy reader and keeps its groupId attribute. Derived
 * readers reach that value through GroupId. The attribute is read only after base.ReadRoot has
 * handled the node header.
 */
namespace GroupHierarchyTools.Tools
{
	public class GroupHierarchyXmlReaderBase<HierarchyXmlReaderContextType>
		:	HierarchyXmlReaderBase<HierarchyXmlReaderContextType>
		where HierarchyXmlReaderContextType 
			:	HierarchyXmlReaderContextBase
	{
		public const string _NodeName = "Group";
		public const string _NodeGroupIdAttributeName = "groupId";

		#region private members
		/// <summary>
		/// Stays null until ReadRoot has run.
		/// </summary>
		private string groupId;
		#endregion
		//==============================================
		#region public constructor
		public GroupHierarchyXmlReaderBase(HierarchyXmlReaderContextType myContext)
			:	base(_NodeName, myContext)
		{
		}
		#endregion



		//==============================================
		#region protected properties
		protected string GroupId
		{
			get
			{
				return groupId;
			}
		}
		#endregion



		//==============================================
		#region protected methods
		protected override void ReadRoot()
		{
			// read node header
			base.ReadRoot();

			// read group id
			groupId = this.GetAttributeValue(_NodeGroupIdAttributeName);
		}
		#endregion
	}
}
