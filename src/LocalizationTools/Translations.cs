/*
 * Two-level map from a code to a language number to a text. Every stored code keeps at least one
 * language, because Add always inserts one entry and each removal drops a code whose inner map
 * becomes empty. Lookups by exact key throw when the key is missing, and Contains offers a loose
 * substring search instead.
 */
using System.Linq;
using System;
using System.Collections.Generic;





namespace LocalizationTools
{
	public class Translations
	{

		Dictionary<string, Dictionary<int, string>> innerDico;

		public Translations()
		{
			innerDico =
				new Dictionary<string, Dictionary<int, string>>();
		}

		public void Add(string code, int lang, string value)
		{

			Dictionary<int, string> re = null;
			if (innerDico.ContainsKey(code))
			{
				re = innerDico[code];
			}
			else
			{
				re = new Dictionary<int, string>();
				innerDico[code] = re;
			}

			// Dictionary.Add throws if this code already has a text for this language, so use the
			// indexer to overwrite.
			re.Add(lang, value);
		}

		public void Remove(string code, int lang)
		{
			// Throws if the code is unknown; the code itself is dropped once its last language
			// goes.
			Dictionary<int, string> re = innerDico[code];
			re.Remove(lang);

			if (re.Count == 0)
			{
				innerDico.Remove(code);
			}
		}

		public void RemoveAllFromFirstKey(string key)
		{
			Dictionary<int, string> re = innerDico[key];
			re.Clear();
			innerDico.Remove(key);
		}

		public void RemoveAllFromSecundKey(int key)
		{
			Dictionary<int, string> re;
			List<string> toRemove = new List<string>();
			foreach (KeyValuePair<string, Dictionary<int, string>> kp in innerDico)
			{
				re = kp.Value;
				if (re.ContainsKey(key))
				{
					re.Remove(key);
					if (re.Count == 0)
					{
						// Emptied codes are collected and removed after the loop, since removing
						// from innerDico while enumerating it would throw.
						toRemove.Add(kp.Key);
					}
				}
			}

			foreach (string s in toRemove)
			{
				innerDico.Remove(s);
			}
		}

		public string this[string code, int lang]
		{
			get
			{
				Dictionary<int, string> re = innerDico[code];
				return re[lang];
			}
			set
			{

				// trad already exist
				if (this.ContainsKeys(code, lang))
				{
					this.Remove(code, lang);
				}

				this.Add(code, lang, value);
			}
		}

		public IEnumerable<string> Values
		{
			get
			{
				// Texts of all codes are flattened into one new list, so changing it does not
				// change the map.
				List<string> ret = new List<string>();
				foreach (Dictionary<int, string> dico in innerDico.Values)
				{
					ret.AddRange(dico.Values);
				}
				return ret;
			}
		}

		public bool ContainsKeys(string code, int lang)
		{
			bool re = false;
			if (innerDico.ContainsKey(code))
			{
				Dictionary<int, string> dico =
					innerDico[code];
				if (dico.ContainsKey(lang))
				{
					re = true;
				}
			}
			return re;
		}

		public bool ContainsFirstKey(string key)
		{
			return innerDico.ContainsKey(key);
		}

		public int Count(string key)
		{
			return innerDico[key].Count;
		}

		public string GetAloneEntry(string key)
		{
			// Returns whichever text the inner dictionary enumerates first; it is only meaningful
			// when Count(key) is 1.
			Dictionary<int, string> dico = innerDico[key];

			System.Collections.Generic.Dictionary<int, string>.ValueCollection col =
				dico.Values;

			Dictionary<int, string>.ValueCollection.Enumerator it = col.GetEnumerator();
			it.MoveNext();
			return it.Current;
		}

		public void Clear()
		{

			foreach (Dictionary<int, string> id in innerDico.Values)
			{
				id.Clear();
			}
			innerDico.Clear();
		}

		public string Contains(string code, int lang)
		{

			Dictionary<int, string> temp;
			foreach (string s in innerDico.Keys)
			{
				// The first key in enumeration order that contains the code wins: looking up
				// "Speed" can match "Drive.Speed". Returns an empty string when no key matching
				// the code has that language.
				if (s.Contains(code) || s == code)
				{
					temp = innerDico[s];

					if (temp.ContainsKey(lang))
					{
						return temp[lang];
					}
				}
			}
			return string.Empty;
		}
	}
}
