/*
 * Describes a level file's XML layout as serializable classes and loads one from Unity Resources.
 * LevelData.LoadLevelInfo reads a text asset and deserializes it into a LevelInfo. Its root
 * element is <level>, holding one <info> element of level-wide numbers and a run of <obj>
 * elements, each mapped to an Obj. The resource path is kept beside the parsed data, and a missing
 * asset or failed parse yields null.
 */
using System;
using UnityEngine;
using System.Xml.Serialization;
using System.IO;

/// <summary>
/// Root of a level document: XmlSerializer expects the outer element to be named &lt;level&gt;, and
/// other element names under it are skipped.
/// </summary>
[System.Serializable]
[XmlRoot("level")]
public class LevelInfo
{
    [XmlElement("info")]
    public Info info;

    /// <summary>
    /// Each &lt;obj&gt; element directly under &lt;level&gt; becomes one entry, in document order;
    /// there is no wrapping list element.
    /// </summary>
    [XmlElement("obj")]
    public Obj[] obj;
}
/// <summary>
/// Every value is read from an attribute of the &lt;info&gt; element and parsed as a float. An
/// attribute left out keeps its field at 0, while a non-numeric value makes Deserialize throw.
/// </summary>
[System.Serializable]
public class Info
{
    [XmlAttribute("br_l")]
    public float br_l;

    [XmlAttribute("br_r")]
    public float br_r;

    [XmlAttribute("br_b")]
    public float br_b;

    [XmlAttribute("br_t")]
    public float br_t;

    [XmlAttribute("ar_l")]
    public float ar_l;

    [XmlAttribute("ar_r")]
    public float ar_r;

    [XmlAttribute("ar_b")]
    public float ar_b;

    [XmlAttribute("ar_t")]
    public float ar_t;

    [XmlAttribute("ar1_l")]
    public float ar1_l;

    [XmlAttribute("ar1_r")]
    public float ar1_r;

    [XmlAttribute("ar1_b")]
    public float ar1_b;

    [XmlAttribute("ar1_t")]
    public float ar1_t;

    [XmlAttribute("bs1_x")]
    public float bs1_x;

    [XmlAttribute("bs1_y")]
    public float bs1_y;

    [XmlAttribute("t_br")]
    public float t_br;

    [XmlAttribute("ret_x")]
    public float ret_x;

    [XmlAttribute("ret_y")]
    public float ret_y;

    [XmlAttribute("wld_x")]
    public float wld_x;

    [XmlAttribute("wld_y")]
    public float wld_y;

    [XmlAttribute("m_trs")]
    public float m_trs;
}
/// <summary>
/// One placed level object. Only type is kept as text; every other attribute is parsed as a float,
/// including ones that look like ids or counts, and an absent attribute leaves 0.
/// </summary>
[System.Serializable]
public class Obj
{
    [XmlAttribute("type")]
    public string type;

    [XmlAttribute("px")]
    public float px;

    [XmlAttribute("py")]
    public float py;

    [XmlAttribute("pw")]
    public float pw;

    [XmlAttribute("sx")]
    public float sx;

    [XmlAttribute("sy")]
    public float sy;

    [XmlAttribute("w_mtm")]
    public float w_mtm;

    [XmlAttribute("w_stm")]
    public float w_stm;

    [XmlAttribute("w_rad")]
    public float w_rad;

    [XmlAttribute("w_an")]
    public float w_an;

    [XmlAttribute("w_rot")]
    public float w_rot;

    [XmlAttribute("is_rot")]
    public float is_rot;

    [XmlAttribute("coin_tm")]
    public float coin_tm;

    [XmlAttribute("coin_clr")]
    public float coin_clr;

    [XmlAttribute("rot")]
    public float rot;

    [XmlAttribute("t_on")]
    public float t_on;

    [XmlAttribute("t_off")]
    public float t_off;

    [XmlAttribute("elc_sh")]
    public float elc_sh;

    [XmlAttribute("elc_vel")]
    public float elc_vel;

    [XmlAttribute("elc_once")]
    public float elc_once;

    [XmlAttribute("elc_kind")]
    public float elc_kind;

    [XmlAttribute("m_ang")]
    public float m_ang;

    [XmlAttribute("m_len")]
    public float m_len;

    [XmlAttribute("m_t_mov")]
    public float m_t_mov;

    [XmlAttribute("m_t_stop")]
    public float m_t_stop;

    [XmlAttribute("kind")]
    public float kind;

    [XmlAttribute("wcr_rad")]
    public float wcr_rad;

    [XmlAttribute("wcr_an")]
    public float wcr_an;

    [XmlAttribute("wcr_h")]
    public float wcr_h;

    [XmlAttribute("wcr_pcnt")]
    public float wcr_pcnt;

    [XmlAttribute("wcr_is_dot")]
    public float wcr_is_dot;

    [XmlAttribute("wcr_vel")]
    public float wcr_vel;

    [XmlAttribute("vel")]
    public float vel;

    [XmlAttribute("dan")]
    public float dan;

    [XmlAttribute("mirr_id")]
    public float mirr_id;
}
public class LevelData
{
    public string levelPath;
    public LevelInfo levelXmlData;
    
    /// <summary>
    /// The serializer is built only after the asset is found. A missing asset falls through and
    /// returns null without logging. Any exception while reading or parsing is logged and also
    /// gives null, so callers must check for null either way.
    /// </summary>
    public static LevelData LoadLevelInfo(string resourcePath)
    {
        LevelData newLevelData = null;
        try
        {
            TextAsset tmpAsset = Resources.Load(resourcePath, typeof(TextAsset)) as TextAsset;
            if (tmpAsset != null)
            {
                byte[] fileContents = tmpAsset.bytes;
                XmlSerializer serializer = new XmlSerializer(typeof(LevelInfo));
                Stream reader = new MemoryStream(fileContents);
                newLevelData = new LevelData();
                newLevelData.levelPath = resourcePath;
                newLevelData.levelXmlData = (LevelInfo) serializer.Deserialize(reader);
                reader.Dispose();
            }
        }
        catch (Exception e)
        {
            Debug.LogError("Load level error! " + e.ToString());
            newLevelData = null;
        }
        return newLevelData;
    } 
}
