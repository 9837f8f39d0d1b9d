/*
 * Converts remote file definitions to and from XML, and separately converts a
 * file-name-to-bundled-version map to and from its own XML form. Definitions are written as one
 * element per file under a single root, with optional fields left out when they are empty or at
 * their defaults, and are read back by matching child element names. The bundled form keeps only
 * non-negative versions on output. Both string parsers turn off external resolution before
 * loading, then hand the document to the XmlDocument overloads.
 */
using System.Collections.Generic;
using System.Xml;

public static class RemoteFileXmlHelper
{
    public const string MAIN_TAG = "remotes";
    public const string REMOTE_FILE_XML_TAG = "remote-file-def";
    public const string URL_XML_TAG = "url";
    public const string FILE_NAME_XML_TAG = "file-name";
    public const string REMOTE_VERSION_XML_TAG = "remote-version";
    public const string SIZE_XML_TAG = "size";
    public const string CUSTOM_TYPE_XML_TAG = "custom-type";
    public const string CUSTOM_DATA_XML_TAG = "custom-data";
    public const string PRIORITY_XML_TAG = "priority";
    public const string MD5_XML_TAG = "md5";
    public const string DEPRECATED_XML_ATTRIBUTE = "deprecated";
    public const string MIN_APP_VERSION = "min-app-version";
    public const string TAGS_XML_TAG = "tags";

    public const string MAIN_BUNDLED_XML_TAG = "bundled-files";
    public const string BUNDLED_FILE_XML_TAG = "file";
    public const string BUNDLED_FILE_NAME_XML_TAG = "name";
    public const string BUNDLED_FILE_VERSION_XML_TAG = "bundled-version";

    public static XmlDocument GenerateXmlBundled(List<RemoteFileDefinition> definitions)
    {
        // Only definitions with a BundledVersion of zero or more are recorded, so files that are
        // not bundled are left out of the bundled list.
        var nameToVersion = new Dictionary<string, int>();

        for (int i = 0; i < definitions.Count; i++)
        {
            if (definitions[i].BundledVersion >= 0)
                nameToVersion.SetValue(definitions[i].FileName, definitions[i].BundledVersion);
        }

        return GenerateXmlBundled(nameToVersion);
    }

    public static XmlDocument GenerateXmlBundled(Dictionary<string, int> nameToVersion)
    {
        var document = new XmlDocument();
        var mainNode = document.CreateElement(MAIN_BUNDLED_XML_TAG);
        document.AppendChild(mainNode);
        foreach (var pair in nameToVersion)
        {
            // Negative versions are skipped here too, so a map passed in directly gets the same
            // filtering.
            if (pair.Value < 0) continue;
            var fileNode = document.CreateElement(BUNDLED_FILE_XML_TAG);
            mainNode.AppendChild(fileNode);
            InsertElementWithValue(document, fileNode, BUNDLED_FILE_NAME_XML_TAG, pair.Key);
            InsertElementWithValue(document, fileNode, BUNDLED_FILE_VERSION_XML_TAG, pair.Value.ToString());
        }
        return document;
    }

    public static Dictionary<string, int> ParseBundledXml(string xmlSrc)
    {
        // A null source yields an empty map instead of an exception.
        if (xmlSrc == null) return new Dictionary<string, int>();

        var document = new XmlDocument();
        // Clearing the resolver stops the parser from fetching external entities or DTDs that the
        // source refers to.
        document.XmlResolver = null;
        document.LoadXml(xmlSrc);

        return ParseBundledXml(document);
    }

    public static Dictionary<string, int> ParseBundledXml(XmlDocument document)
    {
        var ret = new Dictionary<string, int>();
        // GetElementsByTagName searches the whole document, so file elements nested anywhere are
        // read, not only the children of the root.
        var list = document.GetElementsByTagName(BUNDLED_FILE_XML_TAG);
        foreach (XmlNode file in list)
        {
            // A file element that lacks its name or version still gets an entry, keyed by an empty
            // name or holding -1.
            string fileName=string.Empty;
            int version=-1;
            foreach (XmlNode sub in file.ChildNodes)
            {
                if (sub.Name == BUNDLED_FILE_NAME_XML_TAG) fileName = sub.InnerText;
                // int.Parse throws on non-numeric text, which aborts the whole parse.
                if (sub.Name == BUNDLED_FILE_VERSION_XML_TAG) version = int.Parse(sub.InnerText);
            }
            ret.SetValue(fileName, version);
        }
        return ret;
    }

    public static XmlDocument GenerateXmlDefinition(List<RemoteFileDefinition> definitions)
    {
        var document = new XmlDocument();

        var mainNode = document.CreateElement(MAIN_TAG);
        document.AppendChild(mainNode);

        for(int i=0;i<definitions.Count;i++)
        {
            mainNode.AppendChild(GenerateXmlDefinition(definitions[i],document));
        }

        return document;
    }

    public static List<RemoteFileDefinition> ParseFileDefinitionsFromXml(string xmlSrc)
    {
        var document = new XmlDocument();
        document.XmlResolver = null;
        document.LoadXml(xmlSrc);

        return ParseFileDefinitionsFromXml(document);
    }

    public static List<RemoteFileDefinition> ParseFileDefinitionsFromXml(XmlDocument document)
    {
        var ret = new List<RemoteFileDefinition>();
        // Every remote-file-def element in the document becomes one definition, in document order.
        var list = document.GetElementsByTagName(REMOTE_FILE_XML_TAG);

        foreach (XmlNode node in list)
        {
            ret.Add(ParseFileDefinitionFromXmlNode(node));
        }

        return ret;
    }

    public static RemoteFileDefinition ParseFileDefinitionFromXmlNode(XmlNode node)
    {
        // Fields absent from the node keep the values a new RemoteFileDefinition starts with;
        // unknown child elements are ignored.
        var ret = new RemoteFileDefinition();

        foreach (XmlNode sub in node.ChildNodes)
        {
            if (sub.Name == FILE_NAME_XML_TAG) ret.FileName = sub.InnerText;
            else if (sub.Name == URL_XML_TAG) ret.Url = sub.InnerText;
            else if (sub.Name == REMOTE_VERSION_XML_TAG) ret.RemoteVersion = int.Parse(sub.InnerText);
            else if (sub.Name == SIZE_XML_TAG) ret.Size = long.Parse(sub.InnerText);
            else if (sub.Name == CUSTOM_TYPE_XML_TAG) ret.CustomType = sub.InnerText;
            else if (sub.Name == CUSTOM_DATA_XML_TAG) ret.CustomData = sub.InnerText;
            else if (sub.Name == PRIORITY_XML_TAG) ret.Priority = int.Parse(sub.InnerText);
            else if (sub.Name == MD5_XML_TAG) ret.MD5 = sub.InnerText;
            else if (sub.Name == MIN_APP_VERSION) ret.MinAppVersion=int.Parse(sub.InnerText);
            else if (sub.Name == TAGS_XML_TAG) ret.Tags = ParseTagAttribute(sub.InnerText);
        }

        // The deprecated flag is an attribute rather than a child element, and only the exact text
        // "true" sets it.
        ret.IsDeprecated = XmlHelper.GetAttributeValue(node, DEPRECATED_XML_ATTRIBUTE) == "true";

        return ret;
    }

    private static XmlNode GenerateXmlDefinition(RemoteFileDefinition definition, XmlDocument document)
    {
        var node = document.CreateElement(REMOTE_FILE_XML_TAG);

        if (definition.IsDeprecated)
            node.SetAttribute(DEPRECATED_XML_ATTRIBUTE, "true");

        InsertElementWithValue(document, node, FILE_NAME_XML_TAG, definition.FileName);
        InsertElementWithValue(document, node, URL_XML_TAG, definition.Url);
        // File name, URL, remote version, size and MD5 are always written; the remaining fields
        // are written only when they are set.
        InsertElementWithValue(document, node, REMOTE_VERSION_XML_TAG, definition.RemoteVersion.ToString());
        InsertElementWithValue(document, node, SIZE_XML_TAG, definition.Size.ToString());
        if (!string.IsNullOrEmpty(definition.CustomType))
            InsertElementWithValue(document, node, CUSTOM_TYPE_XML_TAG, definition.CustomType);
        if (!string.IsNullOrEmpty(definition.CustomData))
            InsertElementWithValue(document, node, CUSTOM_DATA_XML_TAG, definition.CustomData);
        // A priority equal to DefaultPriority is omitted.
        if (definition.Priority != RemoteFileDefinition.DefaultPriority)
            InsertElementWithValue(document, node, PRIORITY_XML_TAG, definition.Priority.ToString());
        // A negative MinAppVersion means there is none, so it is omitted.
        if (definition.MinAppVersion>=0)
            InsertElementWithValue(document, node, MIN_APP_VERSION, definition.MinAppVersion.ToString());
        if (definition.Tags.Count> 0)
            InsertElementWithValue(document, node, TAGS_XML_TAG, GetTagAttribute(definition));

        InsertElementWithValue(document, node, MD5_XML_TAG, definition.MD5.ToString());
        
        return node;
    }

    private static void InsertElementWithValue(XmlDocument document, XmlNode parent, string name, string value)
    {
        var element = document.CreateElement(name);
        parent.AppendChild(element);
        // Setting InnerText escapes markup characters, so values such as URLs containing & are
        // stored as text.
        element.InnerText = value;
    }

    /// <summary>
    /// Joins tags with ';' and adds no trailing separator, so ["a", "b", "c"] becomes "a;b;c".
    /// </summary>
    private static string GetTagAttribute(RemoteFileDefinition fileDefinition)
    {
        if (fileDefinition.Tags.Count <= 0) return string.Empty;

        var ret=string.Empty;
        for (int i = 0; i < fileDefinition.Tags.Count - 1;i++)
        {
            ret += fileDefinition.Tags[i] + ";";
        }
        ret += fileDefinition.Tags[fileDefinition.Tags.Count - 1];

        return ret;
    }

    private static List<string> ParseTagAttribute(string attr)
    {
        // Whitespace-only text means there are no tags. Otherwise the text is split on ';' as is,
        // so "a; b" gives ["a", " b"], and surrounding spaces stay part of each tag.
        if (string.IsNullOrEmpty(attr.Trim())) return new List<string>();
        var split = attr.Split(';');
        return new List<string>(split);
    }
}
