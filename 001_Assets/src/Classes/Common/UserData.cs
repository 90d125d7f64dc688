/*
 * Parses JSON user records from the VK social network into UserData objects and keeps them in two
 * static fields: the current user in userInfo and the friends in friendsInfo. SetUserData and
 * SetFriendsData both decode the text with MiniJSON_dortador and pass each user object to
 * ParseUserData. ParseUserData copies whatever fields it finds and returns null on a type
 * mismatch. UserData is marked for XML serialisation, so XmlSerializer can write and read its
 * public fields.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;

public class VKData
{
	public class UserData
	{
		[XmlElement] public string userFirstName;
		[XmlElement] public string userSecondName;
		[XmlElement] public string idInSocialNetwork;
		[XmlElement] public string userPhotoLink;
		[XmlElement] public string smallPhotoLink;

		[XmlElement] public bool isInstalledApp;
		[XmlElement] public bool isMale;

		/// <summary>
		/// Joins first and last name with one space, so an empty last name leaves a trailing space.
		/// </summary>
		public string userName{get{return userFirstName + " " + userSecondName;
			}}
		
		/// <summary>
		/// smallPhotoLink is not set here, so it stays null until a response supplies photo_100.
		/// </summary>
		public UserData()
		{
			userFirstName = string.Empty;
			userSecondName = string.Empty;
			idInSocialNetwork = string.Empty; 
			userPhotoLink = string.Empty;
			isInstalledApp = false;
			isMale = true;				
		}

	}
	
	public static VKData.UserData userInfo = null;
	
	public static List<UserData> friendsInfo = new List<UserData>();
	
	
	/// <summary>
	/// Expects an object whose "response" is a list, and uses only the first element of that list.
	/// Any cast or lookup failure inside the try is logged and returns false. userInfo receives
	/// whatever ParseUserData returns, and true comes back only when that result is non-null.
	/// </summary>
	public static bool SetUserData(string jsonString)
	{
		IDictionary jsonData = null;
		jsonData = (IDictionary) MiniJSON_dortador.jsonDecode(jsonString);
		Debug.Log("parse string " + jsonString);
		try
		{
			if (jsonData.Contains("response"))
			{
				IList response = (IList)jsonData["response"];
				if (response.Count > 0)
				{
					IDictionary oneUser = (IDictionary)response[0];
					if (oneUser != null)
					{
						if ((userInfo = VKData.ParseUserData(oneUser)) != null)
							return true;
					}
				}
			}
		}
		catch (Exception ex)
		{
			Debug.Log("Wrong format string " + ex.ToString());
			return false;
		}
		Debug.Log("Wrong data for parse");
		return false;
	}
	
	/// <summary>
	/// Expects "response" to be an object holding "count" and "items", not a list as in
	/// SetUserData. A response with a zero count, or without those keys, still returns true and
	/// leaves the list empty.
	/// </summary>
	public static bool SetFriendsData(string jsonString)
	{
		friendsInfo.Clear();
		IDictionary responce = MiniJSON_dortador.jsonDecode(jsonString) as IDictionary;
		if (responce != null && responce.Contains("response"))
		{
			IDictionary objResponse = (IDictionary)responce["response"];
			// The JSON decoder returns numbers as double, hence the double-then-int cast: 3.0
			// becomes 3.
			if (objResponse.Contains ("count") && objResponse.Contains("items") && (int)(double)objResponse["count"] > 0)
			{
				IList objItems = (IList)objResponse["items"];
				for (int i=0;i<objItems.Count;i++)
				{
					UserData oneUser = VKData.ParseUserData((IDictionary)objItems[i]);
					// One friend that fails to parse stops the loop and returns false, leaving the
					// friends read before it in the list.
					if (oneUser == null)
						return false;
					friendsInfo.Add(oneUser);
				}
			}
		}
		else
			return false;
		return true;
	}
	
	
	/// <summary>
	/// Each field is copied only if its key is present, so missing keys keep the constructor
	/// defaults.
	/// </summary>
	private static VKData.UserData ParseUserData(IDictionary user)
	{
		UserData retObj = new UserData();
		try
		{
			if (user.Contains("first_name"))
			{
				retObj.userFirstName = (string)user["first_name"];
			}
			
			if (user.Contains("last_name"))
			{
				retObj.userSecondName = (string)user["last_name"];
			}
			
			// photo_200 is used over photo_200_orig when both are present.
			if (user.Contains("photo_200"))
			{
				retObj.userPhotoLink = (string)user["photo_200"];
			}
			else if (user.Contains("photo_200_orig"))
			{
				retObj.userPhotoLink = (string)user["photo_200_orig"];
			}
			if (user.Contains("photo_100"))
			{
				retObj.smallPhotoLink = (string)user["photo_100"];
			}
			
			if (user.Contains("id"))
			{
				// The id arrives as a double, so 12345.0 is cast to long and written as "12345"
				// with no decimal part.
				retObj.idInSocialNetwork = (""+ (long)(double)user["id"]);
			}
			
			if (user.Contains("sex"))
			{
				// Only a sex value of 1 gives false; 2, 0 or any other number keeps isMale true.
				retObj.isMale = (((int)(double)user["sex"]) == 1) ? false : true;
			}   
		}
		catch (Exception ex)
		{
			Debug.Log("Wrong format string " + ex.ToString());
			return null;
		} 
		
		return retObj;
	}
	
	
	void Start () {
	
	}
	
	void Update () {
	
	}
}
