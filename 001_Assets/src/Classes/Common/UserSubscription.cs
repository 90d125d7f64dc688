/*
 * Keeps a user's subscription status in step with a remote server through Unity WWW requests. Each
 * request runs as a coroutine on BaseComponentClass.instanceForCoroutine and reports back through
 * a delegate. A purchase date is saved in preferences under the user id before it is sent, and
 * cleared only after the server accepts it, so ResolveUnsendedSubscriptions can later resend a
 * date left behind by a failed request. CheckSubscriptionOnServer reads the server's state and end
 * date into subscriptionState and subscriptionExpirationDate, and getTimeFromServer fills
 * currentServerTime for comparison with that date. Debug builds of the plugin talk to the sandbox
 * URLs.
 */
using System.Collections;
using System.Globalization;
using UnityEngine;
using System;
using WinPlugin;

public class UserSubscription : MonoBehaviour
{
	/// <summary>
	/// Starts as Expired, so any code that reads it before a check treats the user as not
	/// subscribed.
	/// </summary>
	public static SubscriptionState subscriptionState = SubscriptionState.Expired;
	/// <summary>
	/// Holds the local time at class initialisation until a successful check replaces it with the
	/// server's date.
	/// </summary>
	public static DateTime subscriptionExpirationDate = new DateTime(DateTime.Now.Ticks);
	public static DateTime currentServerTime;
	public static string subscriptionProductId = string.Empty;

	/// <summary>
	/// Returns at once; the result reaches resultDelegate only after the request finishes. The
	/// coroutine needs instanceForCoroutine to be an active object in order to run.
	/// </summary>
	public static void UpdateSubscription(string userId,DateTime subscriptionDate,int expirationPeriod, UpdateSubscriptionDelegate resultDelegate)
	{
		BaseComponentClass.instanceForCoroutine.StartCoroutine(UpdateSubscriptionOnServer(userId,subscriptionDate,expirationPeriod,resultDelegate));
	}

	
	//Получение времени покупки от магазинов приложений и отправка его на сервер
	public static IEnumerator UpdateSubscriptionOnServer(string userId,DateTime subscriptionDate,int expirationPeriod, UpdateSubscriptionDelegate resultReceiver = null)
	{
		//Сохраняем покупку если соединение с сетью отсутствует упадет ошибка и на последующих вызовах проверок подписки не будет удачно завершено
		//пытаемся сохранить
		BaseFunctions.SetStringToPreferences(userId, subscriptionDate.ToString("MM/dd/yyyy HH:mm:ss", CultureInfo.InvariantCulture));

		//Запрос 
		WWWForm form = new WWWForm();
		// Dates are sent in the invariant MM/dd/yyyy HH:mm:ss pattern, the same pattern
		// ResolveUnsendedSubscriptions uses to read the saved value back.
		form.AddField("userId",userId);
		form.AddField("subscriptionDate",subscriptionDate.ToString("MM/dd/yyyy HH:mm:ss",CultureInfo.InvariantCulture));
		form.AddField("expirationPeriod",expirationPeriod.ToString());
		
		string requestUrl = string.Empty;

		// Debug builds post to the sandbox endpoint and release builds to the live one; the check
		// request follows the same rule.
		if (PluginParameters.pluginParameters.isDebugBuild)
		{
			requestUrl = DortadorServerComponent.componentParameters.URL_SEND_SUBSCRIPTION_SANDBOX;
		}
		else 
		{
			requestUrl = DortadorServerComponent.componentParameters.URL_SEND_SUBSCRIPTION;
		}

		WWW request = new WWW(requestUrl,form);
		// Execution resumes here only once the request has finished or failed.
		yield return request;
		
		// On failure the date stays in preferences under userId, which is where
		// ResolveUnsendedSubscriptions later finds it and resends it.
		if (request.error != null)
		{
			Debug.Log("Update Subscription error:" + request.error.ToString());

			if (resultReceiver != null)
				resultReceiver(UpdateSubscriptionResult.UpdatingFailed);
		
		}
		else
		{
			// The receiver runs before the saved date is blanked. The key is set to an empty
			// string rather than removed, and ResolveUnsendedSubscriptions treats an empty value
			// as nothing pending.
			if (resultReceiver != null)
			  resultReceiver(UpdateSubscriptionResult.UpdatedSucessfull);
			//успешно отправили - значит можем удалить
			BaseFunctions.SetStringToPreferences(userId,String.Empty);
		}
	}


	public static void CheckSubscription(string userId,DateTime currentDate,int trialPeriod, CheckSubscriptionDelegate resultDelegate)
	{
		BaseComponentClass.instanceForCoroutine.StartCoroutine(CheckSubscriptionOnServer(userId,currentDate,trialPeriod,resultDelegate));
	}

	/// <summary>
	/// Sends the given date under the name expirationDate, with the trial period as text. The
	/// server's reply decides the state, and this coroutine copies it into the static fields before
	/// calling the receiver.
	/// </summary>
	public static IEnumerator CheckSubscriptionOnServer(string userId,DateTime currentDate,int trialPeriod, CheckSubscriptionDelegate resultReceiver)
	{
		WWWForm form = new WWWForm();
		form.AddField("userId", userId);
		form.AddField("expirationDate", currentDate.ToString("MM/dd/yyyy HH:mm:ss", CultureInfo.InvariantCulture));
		form.AddField("trialPeriod", trialPeriod.ToString());

		string requestUrl = string.Empty;
		
		if (PluginParameters.pluginParameters.isDebugBuild)
		{
			requestUrl = DortadorServerComponent.componentParameters.URL_GET_SUBSCRIPTION_SANDBOX;
		}
		else 
		{
			requestUrl = DortadorServerComponent.componentParameters.URL_GET_SUBSCRIPTION;
		}
		
		WWW request = new WWW(requestUrl,form);
		yield return request;
		
		if (request.error != null)
		{
			Debug.Log("Check Subscription error:" + request.error.ToString() + " " + request.text + " url:" + request.url);

			// Only this failure branch checks resultReceiver for null; every branch below calls it
			// directly, so callers must pass one.
			if (resultReceiver != null)
				resultReceiver(SubscriptionState.GetStatusFailed);
		}
		else
		{
			//Парсим с сервера ответ и перем каку ю поку отдать в конечный обработчик 
			string[] answer = request.text.Split('@');
			
			// The reply is expected as a state name and a date joined by '@', with the date in
			// yyyy/MM/dd HH:mm:ss. A date that fails ParseExact throws and ends the coroutine
			// before the state or the receiver is touched.
			if (answer.Length > 1)
			{
				subscriptionExpirationDate = DateTime.ParseExact(answer[1],"yyyy/MM/dd HH:mm:ss",CultureInfo.InvariantCulture);

				switch (answer[0])
				{
				case "AddedTrial": 
					subscriptionState = SubscriptionState.AddedTrial; 
					resultReceiver(SubscriptionState.AddedTrial); break;

				case "NotExpiredTrial": 
					subscriptionState = SubscriptionState.NotExpiredTrial;
					resultReceiver(SubscriptionState.NotExpiredTrial); break;

				case "NotExpired": 
					subscriptionState = SubscriptionState.NotExpired;
					resultReceiver(SubscriptionState.NotExpired); break;

				case "Expired": 
					subscriptionState = SubscriptionState.Expired;
					resultReceiver(SubscriptionState.Expired); break;

				case "ExpiredTrial": 
					subscriptionState = SubscriptionState.ExpiredTrial;
					resultReceiver(SubscriptionState.ExpiredTrial); break;

				// An unknown state name is stored as Expired while the receiver is told
				// GetStatusFailed, so in this case the stored state and the reported result
				// differ.
				default: 
					subscriptionState = SubscriptionState.Expired;
					resultReceiver(SubscriptionState.GetStatusFailed); break;
				}
			}
			else
			{
				// A reply with no '@' is handled the same way as an unknown state name.
				subscriptionState = SubscriptionState.Expired;
			    resultReceiver(SubscriptionState.GetStatusFailed);
			}
		}	
	}

	/// <summary>
	/// Two preference entries can hold an unsent purchase. One is the date stored under userId. The
	/// other is a "date;status" string stored under the product id joined to the social network id
	/// by ':', and when present it replaces the first.
	/// </summary>
	public static void ResolveUnsendedSubscriptions(string userId,int expirationPeriod,ResolveSubscriptionDelegate resultReceiver)
	{
		Debug.Log("Resolving Unsended subscription");

		string lastWolnaPurchase = BaseFunctions.GetStringFromPreferences(userId,string.Empty);

		string status = string.Empty;	

		if (BaseFunctions.isPreferencesContainsKey(subscriptionProductId + ":" + ExtendedUser.mainUser.idInSocialNetwork))
		{
			Debug.Log("Unsended WinSubscription detected");

			string lastWINSubscription = BaseFunctions.GetStringFromPreferences(subscriptionProductId + ":" + ExtendedUser.mainUser.idInSocialNetwork, string.Empty);
			
			// Only the first two parts are read, so a stored value without ';' throws at
			// splittedSubscription[1].
			string[] splittedSubscription = lastWINSubscription.Split(";"[0]);
			
			lastWolnaPurchase = splittedSubscription[0];
			status = splittedSubscription[1];
		}
		
		// Resends when a saved date exists or the status is "started". The date must match
		// MM/dd/yyyy HH:mm:ss, or ParseExact throws before any request starts.
		if ((lastWolnaPurchase != string.Empty && lastWolnaPurchase != null) || (status != string.Empty && status == "started"))
		{
			//Если отправка подписок не была совершена создаем корутин на отправку
			BaseComponentClass.instanceForCoroutine.StartCoroutine(UpdateSubscriptionOnServer(userId,DateTime.ParseExact(lastWolnaPurchase,"MM/dd/yyyy HH:mm:ss",CultureInfo.InvariantCulture),expirationPeriod,
			                                                         delegate(UpdateSubscriptionResult updatingResult)
			 {
				//если не смогли обработать то можем только отправить запрос на восстановление (так что получается у д нас последний вариант)
				if (updatingResult == UpdateSubscriptionResult.UpdatingFailed)
					resultReceiver(ResolveSubcriptionResult.ResolvingFailed);
				else if (updatingResult == UpdateSubscriptionResult.UpdatedSucessfull)
				{
					// A non-empty status means the product-id entry was the source, so that entry
					// is deleted here. The userId entry has already been blanked by
					// UpdateSubscriptionOnServer.
					if (status != string.Empty)
						BaseFunctions.RemoveStringFromPreferences(subscriptionProductId + ":" + ExtendedUser.mainUser.idInSocialNetwork);

					resultReceiver(ResolveSubcriptionResult.SuccessResolved);
				}
			}));
		}
		else 
			resultReceiver(ResolveSubcriptionResult.NothingToResolve);
	}

	//Возможно избыточный функционал
	public delegate void CheckSubscriptionDelegate(UserSubscription.SubscriptionState updateResult);
	/// <summary>
	/// GetStatusFailed is not a state sent by the server; it marks a failed or unreadable check.
	/// </summary>
	public enum SubscriptionState
	{
		AddedTrial,//Активирован пробный период
		NotExpiredTrial,//Пробный период (проверить дату)
		NotExpired,//Подписка (проверить дату)
		ExpiredTrial,
		Expired,
		GetStatusFailed,
	}

	public delegate void UpdateSubscriptionDelegate(UpdateSubscriptionResult updatingResult);
	public enum UpdateSubscriptionResult
	{
		UpdatingFailed,
		UpdatedSucessfull,
	}

	public delegate void ResolveSubscriptionDelegate(ResolveSubcriptionResult resolveResult);
	/// <summary>
	/// NothingToResolve is reported straight away, with no request, when neither preference entry
	/// holds a purchase.
	/// </summary>
	public enum ResolveSubcriptionResult
	{
		ResolvingFailed,
		SuccessResolved,
		NothingToResolve
	}

	public delegate void RequestServerTimeDelegate(TimeRequestResult requestResult);
	public enum TimeRequestResult
	{
		TimeRequestSuccessfull,
		TimeRequestFailed
	}

	/// <summary>
	/// Kept in a static field, so a second getTimeFromServer call before the first request finishes
	/// replaces the callback, and both replies go to the newer one.
	/// </summary>
	public static RequestServerTimeDelegate getTimeRequest;
	//Получает реальное время с нашего сервера, полученое время потом сравниваем со временем окончанием подписки
	public static void getTimeFromServer(RequestServerTimeDelegate timeRequestFunction)
	{
		getTimeRequest = timeRequestFunction;
		BaseComponentClass.instanceForCoroutine.StartCoroutine(getTimeFronServerEnumerator());
	}
	
	private static IEnumerator getTimeFronServerEnumerator()
	{
		// A plain GET with no form; the reply is expected as text in MM/dd/yyyy HH:mm:ss.
		WWW request = new WWW(DortadorServerComponent.componentParameters.URL_GET_TIME);
		yield return request;
		
		//в любом из этих 2-х случаев говорим, что юзер не куплен
		if (request.error != null || request.text == null)
		{
			// A transport error or a null body is reported as a failed time request.
			Debug.Log("Parsing Server Time Error:" + request.error);
			getTimeRequest(TimeRequestResult.TimeRequestFailed);
		}
		else
			 if (DateTime.TryParseExact(request.text,"MM/dd/yyyy HH:mm:ss",CultureInfo.InvariantCulture,DateTimeStyles.None,out currentServerTime))
		{
			getTimeRequest(TimeRequestResult.TimeRequestSuccessfull);
		}
		else
		{
			//костыль для винфона с оракловскими серверами
			try 
			{
				Debug.Log("Time From Server:" + request.text + ", parsed:" + currentServerTime);
	          
				// Fallback for replies the exact pattern rejects, such as month, day or hour parts
				// without a leading zero. The text is split on the space into date and time, then
				// the date on '/' and the time on ':'; any tokens after the time are ignored.
				string[] response = request.text.Split(" "[0]);
			
				string[] time =response[1].Split(":"[0]);
				string[] date =response[0].Split("/"[0]);
			
				// The DateTime constructor takes year, month, day, so date[2] is the year, date[0]
				// the month and date[1] the day, matching the month-first order of the primary
				// pattern.
				currentServerTime = new DateTime(Convert.ToInt32(date[2]), Convert.ToInt32(date[0]), Convert.ToInt32(date[1]), 
				                                 Convert.ToInt32(time[0]), Convert.ToInt32(time[1]), Convert.ToInt32(time[2]));

				getTimeRequest(TimeRequestResult.TimeRequestSuccessfull);
			}
			catch (Exception exc)
			{
				// A missing part, a non-numeric part or an out-of-range value ends up here and is
				// reported as a failed time request.
				Debug.Log("Parsing Server Time Error:" + exc.Message);
				getTimeRequest(TimeRequestResult.TimeRequestFailed);
			}
		}
	}
}
