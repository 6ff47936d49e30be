/*
 * Converts between string dictionaries and a flat XML form, a data root holding add elements with
 * key and value attributes. Reading collects every add element into a dictionary or passes each
 * pair to a callback; writing builds the same shape from a dictionary or from
 * IsolatedStorageSettings. The KeyValuePair methods use the same format for a single entry. Values
 * are read back as strings whatever type they were written from.
 */
using System;
using System.Collections.Generic;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Text;
using System.Xml.Linq;

namespace ObreNo.Common.Data
{
	public class XmlHelper
	{
		#region XmlToDictionary

		/// <summary>
		/// Receives each key and value read from the XML, in document order.
		/// </summary>
		public delegate void ValueSetter(string key, string value);

		/// <summary>
		/// A null dictionary or a missing key both give an empty string.
		/// </summary>
		public static string GetDictionaryValue(Dictionary<string, string> dict, string key)
		{
			string value;
			if (dict != null && dict.TryGetValue(key, out value))
			{
				return value;
			}
			return string.Empty;
		}

		/// <summary>
		/// Leaves the entry untouched when the stored value already equals the new one; otherwise
		/// overwrites or adds. A key repeated in the XML keeps its last value.
		/// </summary>
		public static void SetValue<T>(Dictionary<string, T> values, string name, T value)
		{
			if (values.ContainsKey(name))
			{
				if (values[name] == null && value == null)
				{
					return;
				}
				if (values[name] != null && values[name].Equals(value))
				{
					return;
				}
				values[name] = value;
			}
			else
			{
				values.Add(name, value);
			}
		}
		/// <summary>
		/// Any failure is swallowed, so malformed XML gives an empty dictionary, and an add with no
		/// key stops reading but keeps the pairs read so far.
		/// </summary>
		public static Dictionary<string, object> XmlToDictionary(string xml)
		{
			Dictionary<string, object> values = new Dictionary<string, object>();
			try
			{
				XmlHelper.XmlToDictionary(xml, values);
			}
			catch
			{
			}
			return values;
		}

		public static Dictionary<string, string> XmlToDictionary(XDocument xDocument)
		{
			Dictionary<string, string> values = new Dictionary<string, string>();
			try
			{
				XmlHelper.XmlToDictionary(xDocument, values);
			}
			catch
			{
			}
			return values;
		}

		public static void XmlToDictionary(string xml, Dictionary<string, object> values)
		{
			XDocument xDocument = XDocument.Parse(xml);
			// Descendants finds add elements at any depth, and a missing attribute casts to a null
			// string.
			IEnumerable<DynamicData> source =
				from d in xDocument.Descendants("add")
				select new DynamicData
				{
					Key = (string)d.Attribute("key"),
					Value = (string)d.Attribute("value")
				};
			foreach (DynamicData current in source)
			{
				XmlHelper.SetValue<object>(values, current.Key, current.Value);
			}
		}		
		/// <summary>
		/// Unlike the dictionary overloads, every pair goes to the setter, duplicates included, and
		/// parse errors are not caught.
		/// </summary>
		public static void XmlToDictionary(string xml, ValueSetter setter)
		{
			XDocument xDocument = XDocument.Parse(xml);
			IEnumerable<DynamicData> source =
				from d in xDocument.Descendants("add")
				select new DynamicData
				{
					Key = (string)d.Attribute("key"),
					Value = (string)d.Attribute("value")
				};
			foreach (DynamicData current in source)
			{
				setter(current.Key, current.Value);
			}
		}

		public static void XmlToDictionary(XDocument xDocument, Dictionary<string, string> values)
		{
			IEnumerable<DynamicData> source =
				from d in xDocument.Descendants("add")
				select new DynamicData
				{
					Key = (string)d.Attribute("key"),
					Value = (string)d.Attribute("value")
				};
			foreach (DynamicData current in source)
			{
				XmlHelper.SetValue<string>(values, current.Key, current.Value);
			}
		}
		#endregion

		#region DictionaryToXml
		/// <summary>
		/// Copies the settings into a plain dictionary first so the dictionary overload can write
		/// them.
		/// </summary>
		public static string DictionaryToXml(IsolatedStorageSettings settings)
		{
			Dictionary<string, object> values = new Dictionary<string, object>();
			foreach (var item in settings)
			{
				values.Add(item.Key, item.Value);
			}
			return DictionaryToXml(values);
		}
		/// <summary>
		/// Keys and values are escaped as XML attributes, and a null value becomes an empty
		/// attribute.
		/// </summary>
		public static string DictionaryToXml(Dictionary<string, object> values)
		{
			// Each XAttribute prints as key="..." with its text escaped, so keys and values
			// holding quotes or angle brackets stay valid.
			StringBuilder output = new StringBuilder("<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?><data>");
			foreach (var kvp in values)
			{
				// Convert.ToString turns the value into text; e.g. key "a" with value 5 becomes
				// <add key="a" value="5"/>.
				output.Append(string.Format("<add {0} {1}/>", new XAttribute("key", kvp.Key), new XAttribute("value", Convert.ToString(kvp.Value))));
			}
			output.Append("</data>");
			return output.ToString();
		}

		/// <summary>
		/// XDocument.ToString leaves out the declaration, so it is written separately and joined
		/// with CRLF ahead of the indented body.
		/// </summary>
		public static string DictionaryToXmlFormatted(Dictionary<string, object> values)
		{
			XDocument document = CreateDictionaryXml(values);
			return string.Format("{0}\r\n{1}", document.Declaration.ToString(), document.ToString());
		}
		public static XDocument CreateDictionaryXml(Dictionary<string, object> dict)
		{
			XDocument document = new XDocument(new XDeclaration("1.0", "UTF-8", "yes"));
			XElement element = new XElement("data");
			foreach (var kvp in dict)
			{
				// A null value is written as an empty attribute, since XAttribute does not take
				// null.
				element.Add(new XElement("add", new XAttribute("key", kvp.Key), new XAttribute("value", kvp.Value ?? string.Empty)));
			}
			document.Add(element);
			return document;
		}
		#endregion

		#region KeyValuePair

		/// <summary>
		/// Writes one pair in the same data/add form, unindented and without a declaration.
		/// </summary>
		public static string CreateItemXml(KeyValuePair<string, object> item)
		{
			XDocument document = new XDocument(new XDeclaration("1.0", "UTF-8", "yes"));
			XElement element = new XElement("data");
			element.Add(new XElement("add", new XAttribute("key", item.Key), new XAttribute("value", item.Value ?? string.Empty)));
			document.Add(element);
			return document.ToString(SaveOptions.DisableFormatting);
		}
		public static KeyValuePair<string, object> XmlToKeyValuePair(string xml)
		{
			XDocument xDocument = XDocument.Parse(xml);
			return XmlToKeyValuePair(xDocument);
		}
		/// <summary>
		/// Only the first add element is used; with none, the result is a default pair whose key
		/// and value are null.
		/// </summary>
		public static KeyValuePair<string, object> XmlToKeyValuePair(XDocument xDocument)
		{
			IEnumerable<KeyValuePair<string, object>> kvps =
				from d in xDocument.Descendants("add")
				select new KeyValuePair<string, object>((string)d.Attribute("key"), (string)d.Attribute("value"));
			var keyValuePair = kvps.FirstOrDefault();
			return keyValuePair;
		}
		#endregion
	}
}
