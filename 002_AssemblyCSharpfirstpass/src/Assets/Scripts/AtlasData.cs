/*
 * Reads a text asset from Unity Resources and deserializes its bytes as XML into an AtlasInfo,
 * keeping the resource path beside the result. A missing asset or any read or parse failure yields
 * null.
 */
using UnityEngine;
using System.Xml.Serialization;
using System.IO;

public class AtlasData
{
    public string atlasPath;
    public AtlasInfo atlasXmlData;

    public static AtlasData LoadAtlasInfo(string resourcePath)
    {
        AtlasData newAtlasData = null;
        XmlSerializer serializer = new XmlSerializer(typeof(AtlasInfo));
       
        try
        {
            TextAsset tmpAsset = Resources.Load(resourcePath, typeof(TextAsset)) as TextAsset;
            // A missing or non-text resource returns null before any AtlasData is built, and
            // nothing is logged.
            if (tmpAsset == null)
                return null;
            byte[] fileContents = tmpAsset.bytes;
            Stream reader = new MemoryStream(fileContents);

            newAtlasData = new AtlasData();
            newAtlasData.atlasPath = resourcePath;
            newAtlasData.atlasXmlData = (AtlasInfo)serializer.Deserialize(reader);
            reader.Dispose();
        }
        catch (System.Exception e)
        {
            Debug.LogError("Load atlas error! " + e.ToString());
            newAtlasData = null;
        }
        return newAtlasData;
    }
    public AtlasData()
    {
    }
}
