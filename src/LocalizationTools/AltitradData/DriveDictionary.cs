/*
 * Loads drive dictionary XML files, one language per file, and merges their labels into four
 * lookup tables: by parameter, by bitfield and bit, by list and enum item, and by menu. Each table
 * entry is a Translations object to which every loaded file adds its labels under that file's
 * LCID, so loading several languages builds multilingual entries. The find methods only read these
 * tables and return null for an id that was never loaded. The first constructor call fills the
 * static language-to-LCID table, which all instances then share.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using Tools.Collection;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Parameters;

namespace LocalizationTools.AltitradData
{
	class DriveDictionary
	{
		/// <summary>
		/// Maps lowercase language codes to Windows LCIDs; the lang attribute of each loaded file
		/// must be one of these keys.
		/// </summary>
		private static readonly IDictionary<string, int> langName2LCID = new Dictionary<string, int>(6);
		private DoubleDictionnary<string, string, Translations> driveBitFields = new DoubleDictionnary<string, string, Translations>();
		/// <summary>
		/// Paths this instance has already loaded; addDictionary uses it to skip a file given
		/// twice, comparing exact path strings.
		/// </summary>
		private IList<string> driveDicosFileNames = new List<string>();
		private DoubleDictionnary<string, string, Translations> driveListLabels = new DoubleDictionnary<string, string, Translations>();
		private IDictionary<string, Translations> driveMenus = new Dictionary<string, Translations>();
		private IDictionary<string, Translations> driveParameters = new Dictionary<string, Translations>();

		public DriveDictionary()
		{
			if (langName2LCID.Count == 0)
			{
				initLangMapping();
			}
		}

		public static IDictionary<string, int> LangName2LCID { get { return langName2LCID; } }

		private void initLangMapping()
		{
			langName2LCID.Add("en", 1033);
			langName2LCID.Add("fr", 1036);
			langName2LCID.Add("de", 1031);
			langName2LCID.Add("it", 1040);
			langName2LCID.Add("es", 1034);
			langName2LCID.Add("zh", 2052);
			// Both "zh" and "ch" map to 2052, so files tagged either way merge into the same
			// translations.
			langName2LCID.Add("ch", 2052);      //CN instead of ZH
		}

		public void addDictionaries(IList<string> driveDicosFileNames_p)
		{
			foreach (String currentFile in driveDicosFileNames_p) addDictionary(currentFile);
		}

		public void addDictionary(string driveDico_p)
		{
			if (!this.driveDicosFileNames.Contains(driveDico_p))
			{
				this.driveDicosFileNames.Add(driveDico_p);
				this.loadDictionary(driveDico_p);
			}
		}

		/// <summary>
		/// An unknown language throws KeyNotFoundException before any label is read. When neither
		/// root spelling has a lang attribute, reading its Value throws NullReferenceException.
		/// </summary>
		private void loadDictionary(string driveDico_p)
		{
			XmlDocument xml = new XmlDocument();
			xml.Load(driveDico_p);
			// The root element may be "labels" or "Labels"; the lowercase name is kept when it
			// carries the lang attribute.
			string rootName = "labels";
			if (xml.SelectSingleNode("/" + rootName + "/@lang") == null)
			{
				rootName = "Labels";
			}

			string langu = xml.SelectSingleNode("/" + rootName + "/@lang").Value.ToLower();

			int langCode = langName2LCID[langu];

			Translations translations = null;

			#region parametersTranslations

			string parameterId = null;
			foreach (XmlNode parameter in xml.SelectNodes("/" + rootName + "/parameters/parameterLabels"))
			{
				parameterId = parameter.Attributes["parameterID"].Value;
				// Reuses the entry filled by an earlier file, so each language is added to the
				// same Translations object.
				translations = driveParameters.ContainsKey(parameterId) ? driveParameters[parameterId] : new Translations();
				string longLabel = parameter["longLabel"].Attributes["text"].Value;
				string standardLabel = parameter["standardConsoleLabel"].Attributes["text"].Value;

				if (longLabel.Trim().Length == 0) longLabel = standardLabel;    // pickup standard label if long label is empty

				try
				{
					translations.Add("LongLabel", langCode, longLabel);
					translations.Add("ShortLabel", langCode, standardLabel);
				}
				catch (ArgumentException ae)
				{
					// An ArgumentException from Add ends the whole load of this file. Later
					// parameters and all bitfields, lists and menus of the file are skipped, while
					// entries already merged stay.
					MessageBox.Show("There a doublon of parameter " + parameterId + "in dictionnary : \n" + driveDico_p);
					return;
				}

				driveParameters[parameterId] = translations;
			}

			#endregion

			#region bitFieldsTranslations

			string bitFieldId, bitId, bitLabel, shortLablel;
			foreach (XmlNode bit in xml.SelectNodes("/" + rootName + "/bitfields/bitfieldLabels/bit"))
			{
				// The bitfield id comes from the parent bitfieldLabels element and the bit id from
				// the bit itself; together they form the two-level key.
				bitFieldId = bit.ParentNode.Attributes["bitfieldID"].Value;
				bitId = bit.Attributes["bitID"].Value;
				translations = driveBitFields.ContainsKeys(bitFieldId, bitId) ? driveBitFields[bitFieldId, bitId] : new Translations();
				// Both the long and the short label are read from BitShortLabel. This section has
				// no try, so an exception from Add propagates to the caller.
				bitLabel = bit["BitShortLabel"].Attributes["text"].Value;
				shortLablel = bit["BitShortLabel"].Attributes["text"].Value;
				if (bitLabel.Trim().Length == 0) bitLabel = shortLablel;    // pickup standard label if long label is empty

				translations.Add("LongLabel", langCode, bitLabel);
				translations.Add("ShortLabel", langCode, shortLablel);
				driveBitFields[bitFieldId, bitId] = translations;
			}

			#endregion

			#region enumerationTranslations

			string listLabelId, enumId;
			foreach (XmlNode enumItem in xml.SelectNodes("/" + rootName + "/lists/listLabels/enum"))
			{
				// Keyed by the parent's listID and the item's enumID. A blank long label falls
				// back to the short label, and a failing Add aborts the file as it does for
				// parameters.
				listLabelId = enumItem.ParentNode.Attributes["listID"].Value;
				enumId = enumItem.Attributes["enumID"].Value;
				translations = driveListLabels.ContainsKeys(listLabelId, enumId) ? driveListLabels[listLabelId, enumId] : new Translations();
				string longLabel = enumItem["longLabel"].Attributes["text"].Value;
				string standardLabel = enumItem["shortLabel"].Attributes["text"].Value;
				if (longLabel.Trim().Length == 0) longLabel = standardLabel;    // pickup standard label if long label is empty
				try
				{
					translations.Add("LongLabel", langCode, longLabel);
					translations.Add("ShortLabel", langCode, standardLabel);
				}
				catch (ArgumentException aee)
				{
					MessageBox.Show("There a doublon of parameter " + listLabelId + " in dictionnary : \n" + driveDico_p);
					return;
				}

				driveListLabels[listLabelId, enumId] = translations;
			}

			#endregion

			#region tabsTranslations

			string menuId;
			foreach (XmlNode tab in xml.SelectNodes("/" + rootName + "/menus/menuLabels"))
			{
				menuId = tab.Attributes["menuID"].Value;
				// The menu id is trimmed before use, so ids that differ only by surrounding spaces
				// share one entry.
				menuId = menuId.Trim();
				translations = driveMenus.ContainsKey(menuId) ? driveMenus[menuId] : new Translations();
				string label = tab["MenuShortLabel"].Attributes["text"].Value;
				// The single menu label is stored under three keys, GroupName, area1Value and
				// LongLabel, all with the same text.
				translations.Add("GroupName", langCode, label);
				translations.Add("area1Value", langCode, label);
				translations.Add("LongLabel", langCode, label);      //MAJ du 15/11/2007
				driveMenus[menuId] = translations;
			}

			#endregion
		}

		public bool hasParameterOrBitFieldOrMenuTranslation(string id_p)       //MAJ du 15/11/2007
		{
			if (driveParameters.ContainsKey(id_p)) return true;
			if (driveMenus.ContainsKey(id_p)) return true;  //MAJ du 15/11/2007
			// For a compound id, the text before the first colon is checked as a bitfield id:
			// "SerialLink:3" tests "SerialLink", and any bit of that bitfield counts.
			if (id_p.Contains(":"))
			{
				string paramId = id_p.Split(':')[0];
				return driveBitFields.ContainsFirstKey(paramId);
			}
			else
			{
				return false;
			}
		}

		public Translations findMenuTranslations(IExtendedAttribute att_p, string menuCode_p)
		{
			Translations translations = null;
			if (driveMenus.ContainsKey(menuCode_p))
			{
				translations = driveMenus[menuCode_p];
			}

			return translations;
		}

		/// <summary>
		/// Returns the parameter's Translations only when it holds attId as a first key, such as
		/// "LongLabel". Otherwise, for an id with a colon whose attribute belongs to an IParameter,
		/// the parent's Code attribute value supplies the bit id: paramId "B:x" with Code "V" looks
		/// up bitfield "B", bit "V". Returns null when neither matches.
		/// </summary>
		public Translations findParamOrBitFieldTranslations(IExtendedAttribute att_p, string paramId, string attId)
		{
			Translations translations = null;
			if (driveParameters.ContainsKey(paramId) && driveParameters[paramId].ContainsFirstKey(attId))
			{
				translations = driveParameters[paramId];
			}

			IAttribute code = null;

			// special case of line specific bitfield values :
			// if translations are not found and attribute parent is a Parameter, test if a specific bitfield exists and search translations in this bitfield
			if (translations == null && att_p != null && paramId.Contains(":") && att_p.Parent is IParameter)
			{
				// args[0]="Code" : code = "SerialLinkV" ...
				code = ((IParameter)att_p.Parent).GetAttribute("Code");
				if (code != null)
				{
					string bitFieldId = paramId.Split(':')[0];
					string bitId = code.AsString();
					if (driveBitFields.ContainsKeys(bitFieldId, bitId) && driveBitFields[bitFieldId, bitId].ContainsFirstKey(attId))
					{
						translations = driveBitFields[bitFieldId, bitId];
					}
				}
			}
			return translations;
		}

		public Translations findEnumTranslations(string driveListLabelName, string enumItemName)
		{
			Translations translations = null;
			if (driveListLabels.ContainsKeys(driveListLabelName, enumItemName))
			{
				translations = driveListLabels[driveListLabelName, enumItemName];
			}

			return translations;
		}
	}
}
