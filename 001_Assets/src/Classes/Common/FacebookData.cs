/*
 * Parses Facebook-style JSON into UserData records and keeps them in static state, with the
 * signed-in user in userFacebookBaseInfo and the friends in userFriendsFacebookBaseInfo.
 * SetUserData and SetFriendsData decode a raw JSON string and run each object through
 * ParseUserData, which turns any malformed object into null. GetIntentParameters separately
 * flattens a request object, whose data field holds nested JSON, into a string dictionary.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class FacebookData
{
    [Serializable]
    [System.Xml.Serialization.XmlRootAttribute("S")]
    public class UserData
    {
        [System.Xml.Serialization.XmlElementAttribute]
        public string userName;
        [System.Xml.Serialization.XmlElementAttribute]
        public string idInSocialNetwork;
        [System.Xml.Serialization.XmlElementAttribute]
        public string userPhotoLink;
        [System.Xml.Serialization.XmlElementAttribute]    
        public bool isInstalledApp;
        [System.Xml.Serialization.XmlElementAttribute]
        public bool isMale;
        [System.Xml.Serialization.XmlElementAttribute]
        public bool haveiOsDevice;
        [System.Xml.Serialization.XmlElementAttribute]
        public bool haveAndroidDevice;

        /// <summary>
        /// isMale is not set here and stays false until ParseUserData fills it.
        /// </summary>
        public UserData()
        {
            userName = string.Empty;
            idInSocialNetwork = string.Empty;
            userPhotoLink = string.Empty;
            isInstalledApp = false;
            haveiOsDevice = false;
            haveAndroidDevice = false;
        }
    }

    /// <summary>
    /// Set by SetUserData, including to null when parsing fails.
    /// </summary>
    public static UserData userFacebookBaseInfo;
    public static List<UserData> userFriendsFacebookBaseInfo = new List<UserData>();

    public static bool SetUserData(string jsonString)
    {
        IDictionary jsonData = (IDictionary)MiniJSON_dortador.jsonDecode(jsonString);
        // The assignment runs before the null test, so a failed parse also clears any previously
        // stored user.
        if ((userFacebookBaseInfo = ParseUserData(jsonData)) == null)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Reads name, id and picture.data.url. A missing gender counts as male and a missing installed
    /// flag as false. Any cast or lookup error, such as a malformed picture object, is caught and
    /// returned as null, which callers treat as failure.
    /// </summary>
    public static UserData ParseUserData(IDictionary dictForParse)
    {
        try
        {
            UserData tempUserData = new UserData();
            tempUserData.userName = dictForParse["name"] as string;
            tempUserData.idInSocialNetwork = (string)dictForParse["id"];
            if (dictForParse.Contains("gender"))
            {
                tempUserData.isMale = ((string)dictForParse["gender"] == "male") ? true : false;
            }
            else
            {
                tempUserData.isMale = true;
            }
            tempUserData.userPhotoLink = (string)(((IDictionary)dictForParse["picture"])["data"] as IDictionary)["url"];
            if (dictForParse.Contains("installed"))
            {
                tempUserData.isInstalledApp = (bool)dictForParse["installed"];
            }
            else
            {
                tempUserData.isInstalledApp = false;
            }
            // Each device whose os is exactly "iOS" or "Android" sets its flag. Other values and
            // case variants are ignored, e.g. "ios" sets nothing.
            if (dictForParse.Contains("devices"))
            {
                IList devices = (IList)dictForParse["devices"];
                for (int i = 0; i < devices.Count; i++)
                {
                    if ((string)(((IDictionary)devices[i])["os"]) == "iOS")
                    {
                        tempUserData.haveiOsDevice = true;
                    }
                    if ((string)(((IDictionary)devices[i])["os"]) == "Android")
                    {
                        tempUserData.haveAndroidDevice = true;
                    }
                }
            }
            return tempUserData;
        }
        catch (Exception ex)
        {
            Debug.Log("Wrong format string " + ex.ToString());
            return null;
        }
    }

    public static bool SetFriendsData(string jsonString)
    {
        try
        {
            // The list is cleared first, so a failure partway leaves only the friends parsed
            // before it.
            userFriendsFacebookBaseInfo.Clear();
            IDictionary jsonData = (IDictionary)MiniJSON_dortador.jsonDecode(jsonString);
            IList jsonFriends = (IList)jsonData["data"];

            for (int i = 0; i < jsonFriends.Count; i++)
            {
                UserData friendData = ParseUserData((IDictionary)jsonFriends[i]);
                if (friendData == null)
                {
                    return false;
                }
                userFriendsFacebookBaseInfo.Add(friendData);
                // Sorting runs after every add, so when the option is on the list is ordered by
                // name at each step and at the end.
                if (FacebookComponent.is_sortFriendsAlphabetic)
                {
                    SortFriendsData();
                }
            }
            return true;
        }
        catch (Exception ex)
        {
            Debug.Log(ex);
        }
        return false;
    }

    /// <summary>
    /// Orders friends by name with an ordinal, case-insensitive comparison, e.g. "bob" before
    /// "Carl". A list with zero or one entries is left as it is.
    /// </summary>
    public static void SortFriendsData()
    {
        if (userFriendsFacebookBaseInfo.Count > 1)
        {
            userFriendsFacebookBaseInfo.Sort(
                delegate(UserData x, UserData y)
                {
                    return string.Compare(x.userName, y.userName, System.StringComparison.OrdinalIgnoreCase);
                }
            );
        }
    }

    /// <summary>
    /// The data field is itself a JSON string and is decoded a second time. Its keys, a requestid
    /// taken from id, and the keys of from are merged into one map. A repeated key makes
    /// Dictionary.Add throw, and any error yields an empty dictionary, never null.
    /// </summary>
    public static Dictionary<string,string> GetIntentParameters(string parametersInJsonFormat)
    {
        Dictionary<string, string> result = new Dictionary<string, string>();
        try
        {
            IDictionary requestInFullView = (IDictionary)MiniJSON_dortador.jsonDecode(parametersInJsonFormat);
            string parameters = (string)requestInFullView["data"];
            IDictionary requestData = (IDictionary)MiniJSON_dortador.jsonDecode(parameters);
            foreach (DictionaryEntry param in requestData)
            {
                result.Add(param.Key.ToString(), param.Value.ToString());
            }
            result.Add("requestid", (string)requestInFullView["id"]);
            IDictionary fromData = (IDictionary)requestInFullView["from"];
            foreach (DictionaryEntry param in fromData)
            {
                result.Add(param.Key.ToString(), param.Value.ToString());
            }
            return result;
        }
        catch (Exception ex)
        {
            Debug.Log(ex);
            result.Clear();
            return result;
        }
    }
}
