/*
 * Loads key/value string pairs from an XML text asset in Resources: the root element must be named
 * <level>, and each <str> child carries key and val attributes. A missing asset is not checked
 * first, so reading bytes from the null asset throws. That exception is caught, logged with the
 * same message the level loader uses, and null is returned.
 */
using UnityEngine;
using System.Xml.Serialization;
using System.IO;

[System.Serializable]
public class Localization
{
}
[System.Serializable]
[XmlRoot("level")]
public class LocInfo
{
    /// <summary>
    /// Repeated &lt;str&gt; elements map straight into this array, with no wrapper element.
    /// </summary>
    [XmlElement("str")]
    public Str[] str;
}
[System.Serializable]
public class Str
{
    [XmlAttribute("key")]
    public string key;

    [XmlAttribute("val")]
    public string val;
}

public class LocData
{
    public string locPath;
    public LocInfo locXmlData;
    
    public static LocData LoadLocInfo(string resourcePath)
    {
        LocData newLocData = null;
        XmlSerializer serializer = new XmlSerializer(typeof(LocInfo));
       
        try
        {
            TextAsset tmpAsset = Resources.Load(resourcePath, typeof(TextAsset)) as TextAsset;
            byte[] fileContents = tmpAsset.bytes;
            Stream reader = new MemoryStream(fileContents);

            newLocData = new LocData();
            newLocData.locPath = resourcePath;
            newLocData.locXmlData = (LocInfo)serializer.Deserialize(reader);
            reader.Dispose();
        }
        catch (System.Exception e)
        {
            Debug.LogError("Load level error! " + e.ToString());
            newLocData = null;
        }
        return newLocData;
    }
}
