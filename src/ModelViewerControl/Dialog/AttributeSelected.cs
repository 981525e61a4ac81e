using ParametersManager.Valorizations.Attributes;

namespace ModelViewerControl.Dialog
{
	/// <summary>
	/// Called with the attribute of the clicked cell, null for an empty cell
	/// </summary>
	public delegate void AttributeSelected(IAttribute attribute);
}
