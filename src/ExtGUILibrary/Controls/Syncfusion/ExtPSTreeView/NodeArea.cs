using System;
using System.Collections.Generic;
using ExtGUILibrary.Common;
using ParametersManager.Valorizations.Attributes;

namespace ExtGUILibrary.Controls.Syncfusion.ExtPSTreeView
{
	/// <summary>
	/// One area of a tree node (a label or a bitmap): its value comes from a group attribute, and
	/// its style is chosen by the current value of a style attribute among the registered styles.
	/// </summary>
	internal sealed class NodeArea
	{
		#region Members
		private StringAttribute m_valueAttribute;
		private IAttribute m_styleAttribute;
		// key = style attribute value, value = style definition
		private Dictionary<string, StyleDefinitionSetting> m_valueStyles = new Dictionary<string, StyleDefinitionSetting>();
		#endregion

		#region Public events
		/// <summary>
		/// Fired when the value attribute of the area changes
		/// </summary>
		public event EventHandler ValueChanged;

		/// <summary>
		/// Fired when the style attribute of the area changes
		/// </summary>
		public event EventHandler StyleChanged;
		#endregion

		#region Constructor
		/// <param name="type">Text or bitmap area</param>
		/// <param name="valueAttribute">Attribute holding the text or the bitmap path; may be null</param>
		/// <param name="styleElementPath">Path, in the model, of the attribute choosing the style</param>
		public NodeArea(eAreaType type, StringAttribute valueAttribute, string styleElementPath)
		{
			Type = type;
			StyleElementPath = styleElementPath;
			m_valueAttribute = valueAttribute;
			if (m_valueAttribute != null)
			{
				m_valueAttribute.ValueChanged += new IAttributeValueChangedHandler(valueAttribute_ValueChanged);
			}
		}

		public void Release()
		{
			if (m_valueAttribute != null)
			{
				m_valueAttribute.ValueChanged -= new IAttributeValueChangedHandler(valueAttribute_ValueChanged);
			}
			if (m_styleAttribute != null)
			{
				m_styleAttribute.ValueChanged -= new IAttributeValueChangedHandler(styleAttribute_ValueChanged);
			}
		}
		#endregion

		#region Public methods
		/// <summary>
		/// Registers the style used when the style attribute holds the given value
		/// </summary>
		public void AddValueStyle(string styleElementValue, StyleDefinitionSetting style, IAttribute styleAttribute)
		{
			m_valueStyles[styleElementValue ?? string.Empty] = style;
			if (m_styleAttribute != styleAttribute)
			{
				if (m_styleAttribute != null)
				{
					m_styleAttribute.ValueChanged -= new IAttributeValueChangedHandler(styleAttribute_ValueChanged);
				}
				m_styleAttribute = styleAttribute;
				m_styleAttribute.ValueChanged += new IAttributeValueChangedHandler(styleAttribute_ValueChanged);
			}
		}
		#endregion

		#region Properties
		public eAreaType Type { get; private set; }

		public string StyleElementPath { get; private set; }

		/// <summary>
		/// Text or bitmap path of the area; empty without value attribute
		/// </summary>
		public string Value
		{
			get { return m_valueAttribute != null ? m_valueAttribute.Value : string.Empty; }
		}

		/// <summary>
		/// Style matching the current value of the style attribute, else the style registered
		/// for the empty value, else null
		/// </summary>
		public StyleDefinitionSetting Style
		{
			get
			{
				StyleDefinitionSetting style = null;
				if (m_styleAttribute != null)
				{
					string styleValue = m_styleAttribute.AsString();
					if (styleValue != null && m_valueStyles.ContainsKey(styleValue))
					{
						style = m_valueStyles[styleValue];
					}
					else if (m_valueStyles.ContainsKey(string.Empty))
					{
						style = m_valueStyles[string.Empty];
					}
				}
				return style;
			}
		}
		#endregion

		#region Attribute events
		private void valueAttribute_ValueChanged(object sender, IAttribute attribute)
		{
			if (ValueChanged != null)
			{
				ValueChanged(this, EventArgs.Empty);
			}
		}

		private void styleAttribute_ValueChanged(object sender, IAttribute attribute)
		{
			if (StyleChanged != null)
			{
				StyleChanged(this, EventArgs.Empty);
			}
		}
		#endregion
	}
}
