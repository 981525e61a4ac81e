/*
 * Applies a fixed series of XPath rules to an SLP project XML and returns the changed document.
 * cleanProject loads the file and runs the rules in order, each one an expression handed to
 * XmlUtils. The pattern rules match rows, forms, nodes and components by id, class or text prefix
 * and go through excludeNodes. The structural passes run last and go through removeNodes, so they
 * see what the earlier rules left.
 */
namespace LocalizationTools
{
	/* SLP Cleaning methods */
	public class SlpCleaner : ILog
	{
		private ILog logger;

		public SlpCleaner(ILog logger_p)
		{
			logger = logger_p;
		}

		public void Log(string message)
		{
		}

		public System.Xml.XmlDocument cleanProject(string slpFile_p)
		{
			System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
			doc.XmlResolver = null;
			// With XmlResolver set to null, external resources referenced by the file are not
			// fetched while loading.
			doc.Load(slpFile_p);

			removeExplicitNodes(doc);

			removePrefixedTextNodes(doc);
			removeVersionNodes(doc);

			removeXmlNodes(doc);
			removeImageNodes(doc);
			removeFormIcons(doc);

			removeBinaryFolders(doc);
			removePictureRows(doc);
			removeEmbeddedBinaryNodes(doc);
			removeExceptionRows(doc);
			removeSettingsRows(doc);
			removeTraceRows(doc);
			removeFormsWithoutText(doc);
			removeNotDefRows(doc);
			removeDriveParameterRows(doc);
			removeImeModeRows(doc);
			removeFontRows(doc);

			removeEnum(doc);
			removeNotUse(doc);

			// The empty-node and source passes come after all pattern rules, since those rules can
			// leave nodes and sources without children.
			removeEmptyNodes(doc);
			removeSourcesWithMappingsOnly(doc);
			removeEmptySources(doc);


			return doc;
		}

		/// <summary>
		/// starts-with(.,...) tests the row's whole text content, while native/. tests its native
		/// child element, so a DT_ prefix in either place matches.
		/// </summary>
		private void removePrefixedTextNodes(System.Xml.XmlDocument doc)
		{
			XmlUtils.excludeNodes(doc, "//row[starts-with(.,'DT_')]");
			XmlUtils.excludeNodes(doc, "//row[starts-with(native/.,'DT_')]");
		}

		private void removeExceptionRows(System.Xml.XmlDocument doc)
		{
			// The Exception_ prefix is checked three ways: on the id attribute, on the row's text
			// and on its native child's text.
			XmlUtils.excludeNodes(doc, "//row[starts-with(@id,'Exception_')]");
			XmlUtils.excludeNodes(doc, "//row[starts-with(.,'Exception_')]");
			XmlUtils.excludeNodes(doc, "//row[starts-with(native/.,'Exception_')]");
		}

		private void removeEnum(System.Xml.XmlDocument doc)
		{
			// contains() matches these names anywhere in the id, so an id with extra characters
			// before Enum_DFT still matches.
			XmlUtils.excludeNodes(doc, "//row[contains(@id,'Enum_Scanner')]");
			XmlUtils.excludeNodes(doc, "//row[contains(@id,'Enum_FLOW_FB')]");
			XmlUtils.excludeNodes(doc, "//row[contains(@id,'Enum_PID_FB')]");
			XmlUtils.excludeNodes(doc, "//row[contains(@id,'Enum_PID_REF')]");
			XmlUtils.excludeNodes(doc, "//row[contains(@id,'Enum_DFT')]");
			XmlUtils.excludeNodes(doc, "//row[contains(@id,'Enum_DATA_SOURCE')]");
			XmlUtils.excludeNodes(doc, "//row[contains(@id,'Enum_DOWNGRADED')]");
			XmlUtils.excludeNodes(doc, "//row[contains(@id,'Enum_Staging_Setup')]");
		}

		private void removeNotUse(System.Xml.XmlDocument doc)
		{
			XmlUtils.excludeNodes(doc, "//row[starts-with(.,'NotUse')]");
			XmlUtils.excludeNodes(doc, "//row[starts-with(native/.,'NotUse')]");
		}

		private void removeSettingsRows(System.Xml.XmlDocument doc)
		{
			// Both the plural Settings_ and singular Setting_ prefixes are matched, each against
			// id, text and native child.
			XmlUtils.excludeNodes(doc, "//row[starts-with(@id,'Settings_')]");
			XmlUtils.excludeNodes(doc, "//row[starts-with(.,'Settings_')]");
			XmlUtils.excludeNodes(doc, "//row[starts-with(native/.,'Settings_')]");

			XmlUtils.excludeNodes(doc, "//row[starts-with(@id,'Setting_')]");
			XmlUtils.excludeNodes(doc, "//row[starts-with(.,'Setting_')]");
			XmlUtils.excludeNodes(doc, "//row[starts-with(native/.,'Setting_')]");
		}

		private void removeTraceRows(System.Xml.XmlDocument doc)
		{
			XmlUtils.excludeNodes(doc, "//row[starts-with(@id,'Trace_')]");
			XmlUtils.excludeNodes(doc, "//row[starts-with(.,'Trace_')]");
			XmlUtils.excludeNodes(doc, "//row[starts-with(native/.,'Trace_')]");
		}

		private void removeNotDefRows(System.Xml.XmlDocument doc)
		{
			// A row matches when its text or any descendant native element starts with not_Def,
			// but only if it has no lang descendant, so rows with a language entry are kept.
			XmlUtils.excludeNodes(doc, "//row[(starts-with(.,'not_Def') or (.//native[starts-with(.,'not_Def')])) and not(.//lang)]");
		}

		private void removeDriveParameterRows(System.Xml.XmlDocument doc)
		{
			// Same shape as the not_Def rule, applied to text starting with Drive Parameter.
			XmlUtils.excludeNodes(doc, "//row[(starts-with(.,'Drive Parameter') or (.//native[starts-with(.,'Drive Parameter')])) and not(.//lang)]");
		}

		private void removeImeModeRows(System.Xml.XmlDocument doc)
		{
			XmlUtils.excludeNodes(doc, "//row[@id = 'ImeMode']");
		}

		private void removeNumberRows(System.Xml.XmlDocument doc)
		{
			XmlUtils.excludeNodes(doc, "//row[@id = 'BackColor'  and not(.//lang)]");
			XmlUtils.excludeNodes(doc, "//row[@id = 'Location.X' and not(.//lang)]");
			XmlUtils.excludeNodes(doc, "//row[@id = 'Location.Y' and not(.//lang)]");
			XmlUtils.excludeNodes(doc, "//row[@id = 'Size.Height' and not(.//lang)]");
			XmlUtils.excludeNodes(doc, "//row[@id = 'Size.Width' and not(.//lang)]");
			XmlUtils.excludeNodes(doc, "//row[@id = 'Height' and not(.//lang)]");
			XmlUtils.excludeNodes(doc, "//row[@id = 'Width' and not(.//lang)]");
			XmlUtils.excludeNodes(doc, "//row[@id = 'SplitterDistance' and not(.//lang)]");
			XmlUtils.excludeNodes(doc, "//row[@id = 'RightToLeft' and not(.//lang)]"); // Not a number value !
		}

		private void removeFontRows(System.Xml.XmlDocument doc)
		{
			// Font rows are matched only when they hold no lang descendant.
			XmlUtils.excludeNodes(doc, "//row[@id='Font' and not(.//lang)]");
		}

		private void lockFonts(System.Xml.XmlDocument doc)
		{
			System.Xml.XmlNodeList fontNodes = doc.SelectNodes("//form[@class='TNetForm']//row[@id='Font' and not(@locked='1')]");
			foreach (System.Xml.XmlNode node in fontNodes)
			{
				node.Attributes.Append(XmlUtils.generateAttribute(doc, "locked", "1"));
				node.Attributes.Append(XmlUtils.generateAttribute(doc, "excluded", "1"));
			}
		}

		private void removeExplicitNodes(System.Xml.XmlDocument doc)
		{
			XmlUtils.excludeNodes(doc, "//row[@id='Setting_PowerSuiteProjectExtension']"); // Need to be handled with other rules
			XmlUtils.excludeNodes(doc, "//row[@id='Setting_DefaultDirectory']"); // Need to be handled with other rules
			XmlUtils.excludeNodes(doc, "//node[@class='TNetFormNode' and @name='GUILibrary.Panels.Widgets.PSWidgetSample']");

			XmlUtils.excludeNodes(doc, "//form[@class='TNetForm' and @name='PowerSuite.ApplicationBase.Common.Actions.ProgressViewer']");
			XmlUtils.excludeNodes(doc, "//row[starts-with(.,'toolStrip')]");
			XmlUtils.excludeNodes(doc, "//row[@id='PasswordChar']");
		}

		private void removePictureRows(System.Xml.XmlDocument doc)
		{
			XmlUtils.excludeNodes(doc, "//row[@class='TPictureRow']");
			// Only Image rows that are direct children of a component match.
			XmlUtils.excludeNodes(doc, "//component/row[@id='Image']");
			XmlUtils.excludeNodes(doc, "//component[@class='TVisImageList']");

		}

		private void removeFormsWithoutText(System.Xml.XmlDocument doc)
		{
			// Drops a whole TNetForm when no row anywhere inside it has the id Text.
			XmlUtils.excludeNodes(doc, "//form[@class='TNetForm' and not(.//row[@id='Text'])]");

		}

		private void removeEmbeddedBinaryNodes(System.Xml.XmlDocument doc)
		{
			XmlUtils.excludeNodes(doc, "//node[@class='TEmbeddedBinaryNode']");
		}

		private void removeBinaryFolders(System.Xml.XmlDocument doc)
		{
			XmlUtils.excludeNodes(doc, "//node[@class='TNetBinaryFolder']");
		}

		private void removeFormIcons(System.Xml.XmlDocument doc)
		{
			// Only Icon rows that are direct children of the form match, not Icon rows of nested
			// controls.
			XmlUtils.excludeNodes(doc, "//form[@class='TNetForm']/row[@id='Icon']");
		}

		private void removeSourcesWithMappingsOnly(System.Xml.XmlDocument doc)
		{
			// count(*) counts child elements only, so a source whose single child element is
			// mappings matches.
			XmlUtils.excludeNodes(doc, "//source[count(*)=1 and mappings]");
		}

		private void removeImageNodes(System.Xml.XmlDocument doc)
		{
			XmlUtils.excludeNodes(doc, "//node[@class='TEmbeddedImageNode']");
		}

		private void removeEmptyNodes(System.Xml.XmlDocument doc)
		{
			// Recurses while XmlUtils.removeNodes returns a count above zero. For example, a node
			// A whose only child is an empty node B takes two removing passes and a third pass
			// that returns zero.
			if(XmlUtils.removeNodes(doc, "//node[count(*)=0]") > 0)
			{
				removeEmptyNodes(doc);
			}
		}

		private void removeXmlNodes(System.Xml.XmlDocument doc)
		{
			XmlUtils.excludeNodes(doc, "//node[@class='TNetXmlFolder']");
		}

		private void removeEmptySources(System.Xml.XmlDocument doc)
		{
			// Runs once, after the mappings-only rule and the repeated empty-node passes.
			XmlUtils.removeNodes(doc, "//source[count(*)=0]");
		}


		private void removeVersionNodes(System.Xml.XmlDocument doc)
		{
			XmlUtils.excludeNodes(doc, "//node[@class='TWindowsVersionFolder']");
		}
	}
}
