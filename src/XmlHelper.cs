using System.Xml;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// This helper allows edition works with XML. In particular allows to convert simple-styled xml documents to dictionaries and vice-versa.
/// These are the main patterns that can be handled:
/// 
/// <root>
///    <key1>
///     <value1/>
///     <value2/>
///    </key1>
///    <key2>
///     <value3/>
///    </key2>
/// </root>
/// 
/// or
/// 
/// <root>
///    <element1 key="key1"/>
///    <element2 key="key1"/>
///    <element3 key="key2"/>
/// </root>
/// 
/// Any attribute, name or innerText can be customized.
/// </summary>
public static class XmlHelper
{
	/// <summary>
	/// Converts a XmlDocument to text string.
	/// </summary>
	/// <returns>The do string.</returns>
	public static string XmlDoString(XmlDocument document)
	{
		XmlWriterSettings xmlWriterSettings = new XmlWriterSettings();
		xmlWriterSettings.Indent = true;
		
		// Two spaces per level and CRLF line breaks, so the text looks the same whatever platform
		// wrote it.
		xmlWriterSettings.IndentChars = "  ";
		xmlWriterSettings.NewLineChars = "\r\n";
		xmlWriterSettings.NewLineHandling = NewLineHandling.Replace;
		
		// A StringWriter reports its own UTF-16 encoding, so the declaration written into the text
		// follows the writer rather than this setting.
		xmlWriterSettings.Encoding = System.Text.Encoding.Unicode;
		
		using(StringWriter sw = new StringWriter())
		using(XmlWriter xmlWriter = XmlWriter.Create(sw, xmlWriterSettings))
		{
			document.WriteTo(xmlWriter);
			// The writer buffers, so it is flushed before the text is read inside the using block.
			xmlWriter.Flush();
			return sw.GetStringBuilder().ToString();
		}
	}
	
	/// <summary>
	/// Generates a xml map from the specified dictionary.
	/// 
	/// key 		the name of the key in the dictionary and the value that it will have in the xml file
	/// element 	same as 'key', but referred to the elements in the dictionary
	/// 
	/// Example with key = "key" and element = "element" (and default for other parameters)
	/// 
	/// Dictionary:
	/// - key1
	/// 	- value1.1
	///     - value1.2
	///   key2
	///     - value2.1
	/// 
	/// Xml:
	/// <root>
	///    <key name="key1">
	///     <value1/>
	///     <value2/>
	///    </key>
	///    <key name="key2">
	///     <value3/>
	///    </key>
	/// </root>
	/// </summary>
	/// <returns>A Xml document containing the specified map</returns>
	/// <param name="keyName">Key name.</param>
	/// <param name="elementName">Element name.</param>
	/// <param name="processKey">Allows to process a xml node after creating it (e.g. to add other properties or child nodes)</param>
	/// <param name="processElement">Allows to process the xml nodes of the elements, after creating them</param>
	public static XmlDocument GenerateXmlMap(Dictionary<string, List<string>> dict, 
		string keyName = "key", 
		string elementName = "element", 
		ActionDelegate<XmlNode> processKey = null, 
		ActionDelegate<XmlNode> processElement = null)
	{
		XmlDocument xmlDoc = new XmlDocument();
		XmlElement root = xmlDoc.CreateElement("root");
		xmlDoc.AppendChild(root);
		
		// One keyName element per dictionary key, holding the key in a "name" attribute that
		// ParseXmlMap reads back.
		foreach(string key in dict.Keys)
		{
			XmlElement xmlElement = xmlDoc.CreateElement(keyName);
			xmlElement.SetAttribute("name", key);
			root.AppendChild(xmlElement);
			
			List<string> list = dict[key];
			foreach(string element in list)
			{
				XmlElement elem = xmlDoc.CreateElement(elementName);
				// Only the file name without its extension is stored, so "dir/a.png" becomes "a"
				// and the stored value is not round-tripped exactly.
				elem.InnerText = Path.GetFileNameWithoutExtension(element);
				xmlElement.AppendChild(elem);
				
				// processElement runs right after each element is attached, so it already sees its
				// parent.
				if(processElement != null)
				{
					processElement(elem);
				}
			}
			
			// processKey runs after all of the key's elements are attached, so it sees the
			// complete node.
			if(processKey != null)
			{
				processKey(xmlElement);
			}
		}
		
		return xmlDoc;
	}
	
	/// <summary>
	/// Parses a Xml into a dictionary map.
	/// 
	/// In this case both keyName and elementName have the same meaning, since this method expects
	/// the input XML to be like:
	/// 
	/// <root>
	///   <key name="key1">
	///     <element>value1.1</element>
	///     <element>value1.2</element>
	///   </key>
	///   <key name="key2">
	///     <element>value2.1</element>
	///   </key>
	/// </root>
	/// </summary>
	/// <returns>A dictionary map</returns>
	public static Dictionary<string, List<string>> ParseXmlMap(XmlDocument document, string keyName = "key", string elementName = "element")
	{
		Dictionary<string, List<string>> dict = new Dictionary<string, List<string>>();
		
		// Matches keyName elements at any depth, not only direct children of the root; elementName
		// is never used for filtering.
		XmlNodeList nodes = document.GetElementsByTagName(keyName);
		foreach(XmlNode node in nodes)
		{
			// A key node with no "name" attribute yields a null key, and Dictionary.Add then
			// throws.
			string key = GetAttributeValue(node, "name");
			
			List<string> list = new List<string>();
			// Every child node is taken, whatever its name, including comments or text nodes, each
			// giving its InnerText.
			foreach(XmlNode element in node.ChildNodes)
			{
				list.Add(element.InnerText);
			}
			
			// Add rather than an indexer, so two key nodes with the same name throw instead of one
			// overwriting the other.
			dict.Add(key, list);
		}
		
		return dict;
	}
	
	/// <summary>
	/// Converts a text into a dictionary map
	/// </summary>
	public static Dictionary<string, List<string>> ParseXmlMap(string xmlText, string keyName = "key", string elementName = "element")
	{
		XmlDocument doc = new XmlDocument();
		// Throws XmlException on malformed text; nothing here catches it.
		doc.LoadXml(xmlText);
		
		return ParseXmlMap(doc, keyName, elementName);
	}
	
	/// <summary>
	/// Returns value of the attribute
	/// </summary>
	public static string GetAttributeValue(XmlNode node, string attributeName)
	{
		// Matches the attribute name exactly, with case; returns null when it is absent.
		foreach(XmlAttribute attr in node.Attributes)
		{
			if(attr.Name == attributeName)
			{
				return attr.Value;
			}
		}
		return null;
	}
}
