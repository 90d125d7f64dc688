/*
 * Holds static string settings read by the native plugin bridge. These include the Java class name
 * it binds to, game identifiers, push message texts, and the links, names and captions used for
 * social wall posts. They are static fields, not constants, so code can change them at runtime
 * before they are used.
 */
using UnityEngine;

public class PluginDefine : MonoBehaviour {
    public static string gameId = "5";
    public static string pushGameId = "5,6";
    public static string socialClassName = "com.dortador.social.SocialProxy";
    /// <summary>
    /// PluginMessageReciever.Awake and inicializeBurstly look this Java class up by name, so it
    /// must match the class in the Android build exactly.
    /// </summary>
    public static string mainClassName = "com.dortador.testC2DM.MainActivity";
    public static string fbApplicationId = "YOUR_FACEBOOK_APP_ID";
    public static string vkApplicationId = "YOUR_VK_APP_ID";
    /// <summary>
    /// Push payload for iOS written as JSON; the inner quotes are escaped for the C# literal.
    /// </summary>
    public static string iOsMessage = "{\"aps\":{\"alert\":\"This is some fany message.\",\"badge\":1},\"inviter\":\"P120\" }";
    public static string androidMessage = "Hello";
    public static string androidTitle = "iChapai";
    public static string androidType = "notify";
    public static string FB_WALL_LINK = "http://dortador.example";
    public static string FB_WALL_PICTURE = "http://dortador.example/wp-content/themes/dortador/images/logo.png";
    public static string FB_WALL_NAME = "Curlling";
    public static string FB_WALL_CAPTION = "Caption for wall";
    public static string FB_WALL_DESCRIPTION = "Description";
    public static string FB_FRIEND_WALL_LINK = "http://dortador.example";
    public static string FB_FRIEND_WALL_PICTURE = "http://dortador.example/wp-content/themes/dortador/images/logo.png";
    public static string FB_FRIEND_WALL_NAME = "Curlling";
    public static string FB_FRIEND_WALL_CAPTION = "Caption for friend wall";
    public static string FB_FRIEND_WALL_DESCRIPTION = "Play that game";
    public static string VK_WALL_LINK = "http://dortador.example";
    public static string VK_FRIEND_WALL_LINK = "http://dortador.example";
}
