/*
 * Loads the AppConfig text resource once, when the class is first used, and parses it as XML. It
 * copies the key and value attributes of each add element under configuration/appSettings and
 * configuration/etcetera into two static collections. If the resource is absent, both collections
 * stay empty and lookups return null.
 */
using System.Collections.Specialized;
using System.Xml;
using UnityEngine;

public static class ConfigController
{
    public static NameValueCollection AppSettings = new NameValueCollection();
    public static NameValueCollection Etcetera = new NameValueCollection();

    static ConfigController()
    {
        TextAsset textAsset = (TextAsset)Resources.Load("AppConfig");
        if (textAsset == null) return;

        XmlDocument xmlDocument = new XmlDocument();
        xmlDocument.LoadXml(textAsset.text);

        ExtractKeyValuesToCollection(xmlDocument.SelectNodes("configuration/appSettings/add"), AppSettings);
        ExtractKeyValuesToCollection(xmlDocument.SelectNodes("configuration/etcetera/add"), Etcetera);
    }

    /// <summary>
    /// Nodes that lack either attribute are skipped. A repeated key is appended, and
    /// NameValueCollection then returns all its values joined by commas.
    /// </summary>
    private static void ExtractKeyValuesToCollection(XmlNodeList nodeList, NameValueCollection collection)
    {
        if (nodeList == null) return;

        foreach (XmlNode node in nodeList)
        {
            if (node.Attributes == null) continue;

            XmlAttribute keyAttribute = node.Attributes["key"];
            XmlAttribute valueAttribute = node.Attributes["value"];

            if (keyAttribute == null || valueAttribute == null) continue;

            collection.Add(keyAttribute.Value, valueAttribute.Value);
        }
    }
}
