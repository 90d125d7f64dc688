/*
 * Builds the game's user model on top of Facebook data and keeps it in static state: the current
 * player in mainUser, friends split by whether they have the app, and the last server reply. The
 * login flow runs four steps in order: Facebook login, the Facebook profile fetch, a server post
 * that returns the player's statistics, and a Facebook friends fetch followed by a server post
 * that fills in the friends' statistics. Each server call is a coroutine started on one lazily
 * created component. It posts a WWWForm to a URL from DortadorServerComponent.componentParameters
 * and reports back through a callback that carries a TransactionResult.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class ExtendedUser : MonoBehaviour
{
    [Serializable]
    [System.Xml.Serialization.XmlRootAttribute("S")]
    public class ExtendedUserData : FacebookData.UserData
    {
        [System.Xml.Serialization.XmlElementAttribute]
        public string idInServer;
        [System.Xml.Serialization.XmlElementAttribute]
        public int playedGamesCount;
        [System.Xml.Serialization.XmlElementAttribute]
        public int numberOfGamesWon;
        [System.Xml.Serialization.XmlElementAttribute]
        public int numberOfGamesLost;
        [System.Xml.Serialization.XmlElementAttribute]
        public OnlinePlayerStatus onlineStatusInGame;

        public ExtendedUserData()
        {
            idInServer = string.Empty;
            playedGamesCount = 0;
            numberOfGamesWon = 0;
            numberOfGamesLost = 0;
            onlineStatusInGame = OnlinePlayerStatus.Offline;
        }

        /// <summary>
        /// Copies only the name, social id, photo link and installed flag from the Facebook record.
        /// isMale and the device flags keep their defaults, and every server field starts empty or
        /// zero.
        /// </summary>
        public ExtendedUserData(FacebookData.UserData data)
        {
            idInSocialNetwork = data.idInSocialNetwork;
            isInstalledApp = data.isInstalledApp;
            userName = data.userName;
            userPhotoLink = data.userPhotoLink;

            idInServer = string.Empty;
            playedGamesCount = 0;
            numberOfGamesWon = 0;
            numberOfGamesLost = 0;
            onlineStatusInGame = OnlinePlayerStatus.Offline;
        }
    }
    public enum TimeRequestResult
    {
        TimeRequestSuccessfull = 0,
        TimeRequestFailed = 1
    }

    /// <summary>
    /// The numeric values are what the server receives in the status field and what
    /// GetFriendsStatusInfo and GetCustomSetStatusesEnumerator cast back from its reply, so
    /// renumbering breaks both directions.
    /// </summary>
    public enum OnlinePlayerStatus
    {
        Offline = 0,
        Online = 1,
        InGame = 2,
        InQueue = 3
    }

    public enum TransactionResult
    {
        TransactionSuccess = 0,
        TransactionFailed = 1
    }

    /// <summary>
    /// Cast to int and posted as the state field by SendStatisticInfo, e.g. SecondPlayerWin goes
    /// out as "2".
    /// </summary>
    public enum GameResult
    {
        Draw = 0,
        FirstPlayerWin = 1,
        SecondPlayerWin = 2
    }

    /// <summary>
    /// Set only by SendStatisticInfo, UpdateFriendsStatisticsInfo and UpdateUserStatisticEnumerator
    /// once their request finishes. The status calls leave it untouched, so it reflects the last of
    /// those three.
    /// </summary>
    public static bool isLastTransactionToServerSuccessful = false;

    /// <summary>
    /// The signed-in player. ExtractMainUserData fills the Facebook fields, the login flow copies
    /// in the statistics, and UpdatePlayerStatusInfo changes onlineStatusInGame.
    /// </summary>
    public static ExtendedUserData mainUser = new ExtendedUserData();
    /// <summary>
    /// Rebuilt by DivideFriendsByAppInstalled. Only this list is sent to the server for statistics
    /// and statuses, so friends without the app never get server data.
    /// </summary>
    public static List<ExtendedUserData> usersWithInstalledApp = new List<ExtendedUserData>();
    public static List<ExtendedUserData> usersWithoutInstalledApp = new List<ExtendedUserData>();

    /// <summary>
    /// One shared instance that each successful UpdateUserStatisticEnumerator overwrites. The login
    /// flow reads it right after the user statistics call to fill mainUser.
    /// </summary>
    public static ExtendedUserData lastReceivedUserData = new ExtendedUserData();

    public delegate void TransactionResultDelegate(TransactionResult result);
    public delegate void StatusReceiver(OnlinePlayerStatus newStatus);

    public delegate void GetCustomSetStatusesDelegate(TransactionResult result, string[] idsSet, OnlinePlayerStatus[] statusesSet);

    public delegate void RequestServerTimeDelegate(TimeRequestResult requestResult);

    /// <summary>
    /// Host MonoBehaviour for every coroutine here, since static methods cannot start coroutines
    /// themselves.
    /// </summary>
    public static ExtendedUser instanceForCoroutines;

    /// <summary>
    /// Returns the cached host if there is one. Otherwise it makes sure the plugin system object
    /// exists, attaches a new ExtendedUser component to it and caches that component, so later
    /// calls reuse it.
    /// </summary>
    public static ExtendedUser GetInstanceForCoroutine()
    {
        if (instanceForCoroutines != null)
        {
            return instanceForCoroutines;
        }

        if (BaseComponentClass.pluginSystemObject == null)
        {
            BaseComponentClass.InicializePLuginSystem();
        }

        instanceForCoroutines = BaseComponentClass.pluginSystemObject.AddComponent<ExtendedUser>();
        return instanceForCoroutines;
    }

    /// <summary>
    /// Copies four Facebook fields of the signed-in user into mainUser without touching its server
    /// statistics. It dereferences FacebookData.userFacebookBaseInfo, so that field must already be
    /// filled when this runs.
    /// </summary>
    static bool ExtractMainUserData()
    {
        mainUser.idInSocialNetwork = FacebookData.userFacebookBaseInfo.idInSocialNetwork;
        mainUser.userName = FacebookData.userFacebookBaseInfo.userName;
        mainUser.userPhotoLink = FacebookData.userFacebookBaseInfo.userPhotoLink;
        mainUser.isInstalledApp = FacebookData.userFacebookBaseInfo.isInstalledApp;

        return true;
    }

    /// <summary>
    /// Clears both lists and rebuilds them from fresh ExtendedUserData objects, keeping the order
    /// of FacebookData.userFriendsFacebookBaseInfo. Any statistics or statuses gathered earlier are
    /// dropped until UpdateFriendsStatistics and GetFriendsStatus run again.
    /// </summary>
    static bool DivideFriendsByAppInstalled()
    {
        usersWithInstalledApp.Clear();
        usersWithoutInstalledApp.Clear();

        for (int i = 0; i < FacebookData.userFriendsFacebookBaseInfo.Count; i++)
        {
            if (FacebookData.userFriendsFacebookBaseInfo[i].isInstalledApp)
            {
                usersWithInstalledApp.Add(new ExtendedUserData(FacebookData.userFriendsFacebookBaseInfo[i]));
            }
            else
            {
                usersWithoutInstalledApp.Add(new ExtendedUserData(FacebookData.userFriendsFacebookBaseInfo[i]));
            }
        }

        return true;
    }

    /// <summary>
    /// Gate checked at the start of the server coroutines. It returns true unconditionally.
    /// </summary>
    public static bool IsCanExecuteServerOperation()
    {
        return true;
    }

    // Login to Facebook and get user data
    public static void StartStandartLoginFlow(TransactionResultDelegate resultDelegate)
    {
        if (resultDelegate == null)
        {
            Debug.Log("StartStandartLoginFlow ERROR. Delegate can not be null");
            return;
        }
        // Kept in a static field because the nested callbacks read it when they fire. A second
        // login started before the first one finishes replaces it, and the earlier flow's result
        // then goes to the newer delegate.
        OnCompleteLoginFlowDelegate = resultDelegate; 

        FacebookComponent.OpenSessionWithLogin(
            delegate(FacebookComponent.TransactionResult result)
            {
                if (result == FacebookComponent.TransactionResult.TransactionSuccess)
                {
                    // Fills mainUser's Facebook fields and asks the server for the player's
                    // statistics. These land in lastReceivedUserData, not in mainUser, hence the
                    // copy below.
                    StartStandartGetUserDataFlow(
                        delegate(TransactionResult flowResult)
                        {
                            if (flowResult == TransactionResult.TransactionSuccess)
                            {
                                // Update main user statistic after fill it from Facebook
                                mainUser.idInServer = lastReceivedUserData.idInServer;
                                mainUser.playedGamesCount = lastReceivedUserData.playedGamesCount;
                                mainUser.numberOfGamesWon = lastReceivedUserData.numberOfGamesWon;
                                mainUser.numberOfGamesLost = lastReceivedUserData.numberOfGamesLost;

                                // Friends are fetched only after the player's own record
                                // succeeded. onlineStatusInGame is not copied above, so mainUser
                                // keeps its current status.
                                StartStandartGetFriendsFlow(OnCompleteLoginFlowDelegate);
                            }
                            else
                            {
                                // If the profile or server step fails, the flow ends here and
                                // friends are not fetched.
                                OnCompleteLoginFlowDelegate.Invoke(TransactionResult.TransactionFailed);
                            }
                        });
                }
                else
                {
                    OnCompleteLoginFlowDelegate.Invoke(TransactionResult.TransactionFailed);
                }
            });
    }

    // Send FB get friends request and get users who have Evolution game installed with their statistic from Dortador server
    public static void StartStandartGetFriendsFlow(TransactionResultDelegate resultDelegate)
    {
        // resultDelegate is invoked without a null check on every failure path and is passed on to
        // UpdateFriendsStatistics, so callers must supply one. A false return from
        // GetFriendsDataAsync is reported as a failure right here.
        bool res = false;
        // Get Facebook friends data
        res = FacebookComponent.GetFriendsDataAsync(
            delegate(FacebookComponent.TransactionResult result)
            {
                if (result == FacebookComponent.TransactionResult.TransactionSuccess)
                {
                    // Process friends from Facebook
                    if (DivideFriendsByAppInstalled())
                    {
                        // Receive statistic for users with game installed
                        UpdateFriendsStatistics(resultDelegate);
                    }
                    else
                    {
                        resultDelegate.Invoke(TransactionResult.TransactionFailed);
                    }
                }
                else
                {
                    resultDelegate.Invoke(TransactionResult.TransactionFailed);
                }
            });

        if (!res)
        {
            resultDelegate.Invoke(TransactionResult.TransactionFailed);
        }
    }
    
    // Get user data from Facebook and user statistic from server
    public static void StartStandartGetUserDataFlow(TransactionResultDelegate resultDelegate)
    {
        // Follows the same pattern for the player's own profile. A false return fails at once;
        // otherwise the callback extracts the profile into mainUser and posts it to the server.
        // resultDelegate must not be null.
        bool res = false;
        res = FacebookComponent.GetUserDataAsync(
            delegate(FacebookComponent.TransactionResult transResult)
            {
                if (transResult == FacebookComponent.TransactionResult.TransactionSuccess)
                {
                    if (ExtractMainUserData())
                    {
                        UpdateUserStatistic(mainUser, resultDelegate);
                    }
                    else
                    {
                        resultDelegate.Invoke(TransactionResult.TransactionFailed);
                    }
                }
                else
                {
                    resultDelegate.Invoke(TransactionResult.TransactionFailed);
                }
            });
        if (!res)
        {
            resultDelegate.Invoke(TransactionResult.TransactionFailed);
        }
    }

    /// <summary>
    /// Gets the string from list.
    /// </summary>
    /// <returns>The string from list.</returns>
    /// <param name="keyName">Key name.</param>
    /// <param name="listElement">One element of list from jsonData that included some parameters</param>
    public static string GetStringFromList(string keyName, object listElement)
    {
        // listElement must be a dictionary-like JSON object and the value must be a string,
        // otherwise the casts throw. The callers here run this inside try blocks that turn such
        // throws into failed transactions. A missing key is only logged and yields an empty
        // string.
        IDictionary requestInFullView = (IDictionary)listElement;
        if (requestInFullView.Contains(keyName))
        {
            return (string)requestInFullView[keyName];
        }
        Debug.Log("Json parse error. Cant get key " + keyName);
        return string.Empty;
    }

    /// <summary>
    /// Uses the same lookup, then runs int.Parse on the string value, e.g. "12" gives 12. A
    /// non-numeric string throws FormatException. A missing key logs and returns 0, which cannot be
    /// told apart from a real zero.
    /// </summary>
    public static int GetIntFromList(string keyName, object listElement)
    {
        IDictionary requestInFullView = (IDictionary)listElement;
        if (requestInFullView.Contains(keyName))
        {
            return int.Parse((string)requestInFullView[keyName]);
        }
        Debug.Log("Json parse error. Cant get key " + keyName);
        return 0;
    }

    /// <summary>
    /// Starts SendStatisticInfo on the shared host and returns before the request completes. The
    /// outcome arrives through resultDelegate if one is given.
    /// </summary>
    public static void SendStatistic(GameResult result, int uid, int enemyUid, int points = 0, int enemyPoints = 0, TransactionResultDelegate resultDelegate = null, string comment = "")
    {
        GetInstanceForCoroutine().StartCoroutine(SendStatisticInfo(result, uid, enemyUid, points, enemyPoints, resultDelegate, comment));
    }

    public static IEnumerator SendStatisticInfo(GameResult result, int uid, int enemyUid, int points = 0, int enemyPoints = 0, TransactionResultDelegate resultReceiver = null, string comment = "")
    {
        if (IsCanExecuteServerOperation())
        {
            // Posts the outcome, both player ids, both scores and the comment, e.g. a draw between
            // uid 5 and 8 sends state "0", uid "5" and enemyuid "8".
            WWWForm form = new WWWForm();
            form.AddField("state", ((int)result).ToString());
            form.AddField("uid", uid.ToString());
            form.AddField("enemyuid", enemyUid.ToString());
            form.AddField("points", points.ToString());
            form.AddField("enemypoints", enemyPoints.ToString());
            form.AddField("comment", comment);
            WWW request = new WWW(DortadorServerComponent.componentParameters.URL_SEND_SESSION, form);
            // Suspends the coroutine until the WWW request completes. error stays null when the
            // transfer succeeded.
            yield return request;
   
            if (request.error != null)
            {
                isLastTransactionToServerSuccessful = false;
                Debug.Log("Statistic send error:" + request.error);
                if (resultReceiver != null)
                {
                    resultReceiver.Invoke(TransactionResult.TransactionFailed);
                }
            }
            else
            {
                // Any reply without a transport error counts as success. The response text is
                // logged but not parsed.
                isLastTransactionToServerSuccessful = true;
                Debug.Log("Statistic sended:" + request.text);
                if (resultReceiver != null)
                {
                    resultReceiver.Invoke(TransactionResult.TransactionSuccess);
                }
            }
        }
        else
        {
            if (resultReceiver != null)
            {
                resultReceiver.Invoke(TransactionResult.TransactionFailed);
            }
        }
    }

    /// <summary>
    /// Starts UpdateFriendsStatisticsInfo. That coroutine only updates entries already in
    /// usersWithInstalledApp, so DivideFriendsByAppInstalled has to run first.
    /// </summary>
    public static void UpdateFriendsStatistics(TransactionResultDelegate resultDelegate = null)
    {
        GetInstanceForCoroutine().StartCoroutine(UpdateFriendsStatisticsInfo(resultDelegate));
    }

    public static IEnumerator UpdateFriendsStatisticsInfo(TransactionResultDelegate resultReceiver = null)
    {
        if (!IsCanExecuteServerOperation())
        {
            if (resultReceiver != null)
            {
                resultReceiver.Invoke(TransactionResult.TransactionFailed);
            }
            yield return false;
        }
        WWWForm form = new WWWForm();
        // Joins the social ids with a trailing separator, e.g. friends "11" and "22" give
        // "11;22;".
        string fid = string.Empty;
        foreach (var usr in usersWithInstalledApp)
        {
            fid += usr.idInSocialNetwork + ";";
        }
        form.AddField("friends", fid);

        // With no app-installing friends, no request is made and success is reported straight
        // away.
        if (usersWithInstalledApp.Count > 0)
        {
            WWW request = new WWW(DortadorServerComponent.componentParameters.URL_GET_FRIENDS, form);
            yield return request;

            try
            {
                if (request.error != null || request.text == null)
                {
                    throw new Exception("No response from server UpdateFriendsStatisticsInfo");
                }
                // Expects an object whose response field is a list of friend objects with fbid,
                // uid, games, wins and losses. Any other shape throws a cast exception, which the
                // catch below turns into a failure.
                IDictionary response = (IDictionary)MiniJSON_dortador.jsonDecode(request.text);
                IList friends = (IList)response["response"];

                string tempSocialId = string.Empty;
                // Matches each returned entry to a friend by social id with a linear scan and
                // stops at the first hit. Entries with no match are ignored, and friends missing
                // from the reply keep their current values.
                for (int i = 0; i < friends.Count; i++)
                {
                    tempSocialId = GetStringFromList("fbid", friends[i]);
                    for (int j = 0; j < usersWithInstalledApp.Count; j++)
                    {
                        if (tempSocialId == usersWithInstalledApp[j].idInSocialNetwork)
                        {
                            usersWithInstalledApp[j].idInServer = GetStringFromList("uid", friends[i]);
                            usersWithInstalledApp[j].playedGamesCount = GetIntFromList("games", friends[i]);
                            usersWithInstalledApp[j].numberOfGamesWon = GetIntFromList("wins", friends[i]);
                            usersWithInstalledApp[j].numberOfGamesLost = GetIntFromList("losses", friends[i]);
                            break;
                        }
                    }
                }
                // Success is flagged only after every entry has parsed. An exception midway leaves
                // the earlier friends updated but reports failure.
                isLastTransactionToServerSuccessful = true;
                if (resultReceiver != null)
                {
                    resultReceiver.Invoke(TransactionResult.TransactionSuccess);
                }
            } 
            catch(Exception ex)
            {
                Debug.Log(ex.ToString());
                isLastTransactionToServerSuccessful = false;
                if (resultReceiver != null)
                {
                    resultReceiver.Invoke(TransactionResult.TransactionFailed);
                }
            }
        }
        else
        {
            isLastTransactionToServerSuccessful = true;
            if (resultReceiver != null)
            {
                resultReceiver.Invoke(TransactionResult.TransactionSuccess);
            }
        }
    }

    public static void UpdatePlayerStatus(string userId, OnlinePlayerStatus status, StatusReceiver statusUpdateDelegate, TransactionResultDelegate resultDelegate = null)
    {
        // userId is sent as given and is not checked against mainUser.
        GetInstanceForCoroutine().StartCoroutine(UpdatePlayerStatusInfo(userId, status, statusUpdateDelegate, resultDelegate));
    }

    private static IEnumerator UpdatePlayerStatusInfo(string uid, OnlinePlayerStatus status, StatusReceiver statusUpdateDelegate, TransactionResultDelegate resultReceiver = null)
    {
        if (!IsCanExecuteServerOperation())
        {
            if (resultReceiver != null)
            {
                resultReceiver.Invoke(TransactionResult.TransactionFailed);
            }
            yield return false;
        }
        WWWForm form = new WWWForm();
        form.AddField("uid", uid);
        form.AddField("status", ((int)status).ToString());

        // The local status changes and statusUpdateDelegate fires before the request is sent, so
        // mainUser shows the new status even if the server call later fails.
        mainUser.onlineStatusInGame = status;
        if (statusUpdateDelegate != null)
        {
            statusUpdateDelegate.Invoke(mainUser.onlineStatusInGame);
        }

        WWW request = new WWW(DortadorServerComponent.componentParameters.URL_UPDATE_STATUS, form);
        yield return request;
        // Only the transport error decides the result. The body is not read and
        // isLastTransactionToServerSuccessful is not changed.
        if (request.error == null)
        {
            if (resultReceiver != null)
            {
                resultReceiver.Invoke(TransactionResult.TransactionSuccess);
            }
        }
        else
        {
            if (resultReceiver != null)
            {
                resultReceiver.Invoke(TransactionResult.TransactionFailed);
            }
        }
    }

    public static void GetFriendsStatus(TransactionResultDelegate resultDelegate = null)
    {
        GetInstanceForCoroutine().StartCoroutine(GetFriendsStatusInfo(resultDelegate));
    }

    private static IEnumerator GetFriendsStatusInfo(TransactionResultDelegate resultReceiver = null)
    {
        if (!IsCanExecuteServerOperation())
        {
            if (resultReceiver != null)
            {
                resultReceiver.Invoke(TransactionResult.TransactionFailed);
            }
            yield return false;
        }
        WWWForm form = new WWWForm();
        // Builds a quoted, comma-separated list of the friends' server ids with mainUser's id
        // last, e.g. friends 7 and 9 with player 3 give "7","9","3". With no friends it is just
        // the player's id, and friends whose idInServer is still empty are sent as "".
        string fid = string.Empty;
        foreach (var usr in usersWithInstalledApp)
        {
            fid += "\"" + usr.idInServer + "\",";
        }
        fid += "\"" + mainUser.idInServer + "\"";
        form.AddField("uids", fid);

        WWW request = new WWW(DortadorServerComponent.componentParameters.URL_GET_STATUSES, form);
        yield return request;
        // Starts as failed and becomes success only if the whole reply parses. The receiver is
        // called once at the end either way.
        TransactionResult result = TransactionResult.TransactionFailed;
        try
        {
            if (request.error != null)
            {
                throw new Exception("Request response error. GetFriendsStatusInfo.");
            }
            IDictionary response = (IDictionary)MiniJSON_dortador.jsonDecode(request.text);
            IList friends = (IList)response["response"];

            // Everyone is reset to Offline first, so a friend absent from the reply reads as
            // offline rather than keeping an old status.
            for (int j = 0; j < usersWithInstalledApp.Count; j++)
            {
                usersWithInstalledApp[j].onlineStatusInGame = OnlinePlayerStatus.Offline; 
            }

            // Each reply entry is matched by server id against the friends only, so the player's
            // own entry updates no one. The status string is parsed and cast, e.g. "2" becomes
            // InGame.
            for (int i = 0; i < friends.Count; i++)
            {
                for (int j = 0; j < usersWithInstalledApp.Count; j++)
                {
                    if (GetStringFromList("uid", friends[i]) == usersWithInstalledApp[j].idInServer)
                    {
                        usersWithInstalledApp[j].onlineStatusInGame = (OnlinePlayerStatus)(int.Parse(GetStringFromList("status", friends[i])));
                        break;
                    }
                }
            }
            result = TransactionResult.TransactionSuccess;
        }
        catch (Exception ex)
        {
            Debug.Log("Exception: " + ex + " request text: " + request.text);
        }

        if (resultReceiver != null)
        {
            resultReceiver.Invoke(result);
        }
    }

    public static void GetCustomSetStatuses(string[] serverIdSet, GetCustomSetStatusesDelegate resultReceiver = null)
    {
        GetInstanceForCoroutine().StartCoroutine(GetCustomSetStatusesEnumerator(serverIdSet, resultReceiver));
    }

    /// <summary>
    /// Looks up statuses for any list of server ids and returns two parallel arrays in reply order,
    /// not input order. It does not touch the stored user lists.
    /// </summary>
    public static IEnumerator GetCustomSetStatusesEnumerator(string[] serverIdSet, GetCustomSetStatusesDelegate resultReceiver = null)
    {
        // These empty arrays, not null, are what the receiver gets for null or empty input and for
        // replies it cannot read.
        string[] idsArrayForReturn = new string[0];
        OnlinePlayerStatus[] statusesArrayForReturn = new OnlinePlayerStatus[0];
        TransactionResult tRes = TransactionResult.TransactionFailed;

        if (!IsCanExecuteServerOperation())
        {
            if (resultReceiver != null)
            {
                resultReceiver.Invoke(TransactionResult.TransactionFailed, null, null);
            }
            yield return false;
        }

        // Null or empty input succeeds immediately with empty arrays and sends no request.
        if (serverIdSet == null || serverIdSet.Length == 0)
        {
            if (resultReceiver != null)
            {
                resultReceiver.Invoke(TransactionResult.TransactionSuccess, idsArrayForReturn, statusesArrayForReturn);
            }
            yield break;
        }

        WWWForm form = new WWWForm();
        string idSet = string.Empty;
        // Joins the quoted ids with commas and no trailing separator, e.g. ids 4 and 6 give
        // "4","6".
        for (int i = 0; i < serverIdSet.Length; i++)
        {
            if (i > 0)
            {
                idSet += ",";
            }
            idSet += "\"" + serverIdSet[i] + "\"";
        }
        form.AddField("uids", idSet);

        WWW request = new WWW(DortadorServerComponent.componentParameters.URL_GET_STATUSES, form);
        yield return request;
        try
        {
            if (request.error != null)
            {
                throw new Exception("Request response error. GetCustomSetStatusEnumerator.");
            }
            IDictionary response = (IDictionary)MiniJSON_dortador.jsonDecode(request.text);
            // A reply that decodes to null leaves the result failed. A null response list still
            // counts as success, with empty arrays.
            if (response != null)
            {
                IList friends = (IList)response["response"];
                if (friends != null)
                {
                    // The arrays are sized before parsing. An exception on a later entry returns
                    // them partly filled, with the remaining slots holding null ids and Offline
                    // statuses, together with a failed result.
                    idsArrayForReturn = new string[friends.Count];
                    statusesArrayForReturn = new OnlinePlayerStatus[friends.Count];

                    for (int i = 0; i < friends.Count; i++)
                    {
                        idsArrayForReturn[i] = GetStringFromList("uid", friends[i]);
                        statusesArrayForReturn[i] = (OnlinePlayerStatus)(int.Parse(GetStringFromList("status", friends[i])));
                    }
                }
                tRes = TransactionResult.TransactionSuccess;
            }
        }
        catch (Exception ex)
        {
            Debug.Log("Exception: " + ex + " request text: " + request.text);
        }
        if (resultReceiver != null)
        {
            resultReceiver.Invoke(tRes, idsArrayForReturn, statusesArrayForReturn);
        }
    }

    public static void UpdateUserStatistic(FacebookData.UserData userData, TransactionResultDelegate resultDelegate = null)
    {
        // The reply goes to lastReceivedUserData, never into userData itself.
        GetInstanceForCoroutine().StartCoroutine(UpdateUserStatisticEnumerator(userData, resultDelegate));
    }

    public static IEnumerator UpdateUserStatisticEnumerator(FacebookData.UserData userData, TransactionResultDelegate resultReceiver = null)
    {
        if (!IsCanExecuteServerOperation())
        {
            if (resultReceiver != null)
            {
                resultReceiver.Invoke(TransactionResult.TransactionFailed);
            }
            yield return false;
        }
        WWWForm form = new WWWForm();
        // Sends the social id, photo link and name; the reply is expected to hold that user's
        // server record.
        form.AddField("fbid", userData.idInSocialNetwork);
        form.AddField("photo", userData.userPhotoLink);
        form.AddField("name", userData.userName);

        // At most one push token field is added, chosen by the running platform. Other platforms,
        // such as the editor, send no token.
        if (Application.platform == RuntimePlatform.Android)
        {
            form.AddField("user_android_token", PushComponent.GetToken());
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            form.AddField("user_ios_token", PushComponent.GetToken());
        }
        else if (Application.platform == RuntimePlatform.WP8Player)
        {
            form.AddField("user_wp8_token", PushComponent.GetToken());
        }
        else if (Application.platform == RuntimePlatform.MetroPlayerARM || Application.platform == RuntimePlatform.MetroPlayerX86 || Application.platform == RuntimePlatform.MetroPlayerX64)
        {
            form.AddField("user_metro_token", PushComponent.GetToken());
        }

        WWW request = new WWW(DortadorServerComponent.componentParameters.URL_GET_USER, form);
        yield return request;

        try
        {
            if (request.error != null || request.text == null)
            {
                throw new Exception("No response from server. UpdateUserStatisticEnumerator");
            }
            IDictionary response = (IDictionary)MiniJSON_dortador.jsonDecode(request.text);
            IList receivedUserData = (IList)response["response"];
            // Exactly one record must come back. Zero or several are treated as a failure through
            // the exception below.
            if (receivedUserData.Count == 1)
            {
                lastReceivedUserData.idInServer = GetStringFromList("uid", receivedUserData[0]);
                lastReceivedUserData.playedGamesCount = GetIntFromList("games", receivedUserData[0]);
                lastReceivedUserData.numberOfGamesWon = GetIntFromList("wins", receivedUserData[0]);
                lastReceivedUserData.numberOfGamesLost = GetIntFromList("losses", receivedUserData[0]);
            }
            else
            {
                throw new Exception("Requested user not fount on server. UpdateUserStatisticEnumerator");
            }

            // Reached only when all four fields have parsed. A bad value leaves
            // lastReceivedUserData partly overwritten but reports failure.
            isLastTransactionToServerSuccessful = true;
            if (resultReceiver != null)
            {
                resultReceiver.Invoke(TransactionResult.TransactionSuccess);
            }
        }
        catch (Exception ex)
        {
            Debug.Log(ex.ToString());
            isLastTransactionToServerSuccessful = false;
            if (resultReceiver != null)
            {
                resultReceiver.Invoke(TransactionResult.TransactionFailed);
            }
        }
    }

    // EXTENDED
    public static TransactionResultDelegate OnCompleteLoginFlowDelegate;
    static FacebookComponent.TransactionResultDelegate getUserTransactionsFinishedTransaction;
    static TransactionResultDelegate getFriendsTransactionsFinishedTransaction;

    void Start()
    {
    }

    void Update()
    {
    }
}
