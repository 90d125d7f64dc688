/*
 * Exposes a Windows app API for store purchases, license state, network checks and push hooks, and
 * every method here answers at once with fixed values. Purchase calls report straight back through
 * the static PurchaseCompleted callback, queries return constants, and the remaining methods do
 * nothing. Callers must assign PurchaseCompleted before calling any purchase method, because it is
 * invoked without a null check.
 */
using System.Collections.Generic;

namespace WinPlugin
{
	public class WinApp
	{
		public enum DialogResult
		{
			firstButton,
			secondButton
		}

        public delegate bool IsUnityDebugBuild();
        public static IsUnityDebugBuild WinPluginDebugMode;

        public class LicenseInformation
        {
            public bool isTrial, isActive;
        }
        
        public static LicenseInformation license;

        /// <summary>
        /// Nothing in this class changes these flags, so they stay false and every purchase reports
        /// failure.
        /// </summary>
        private bool PurchaseAppResult = false;
        private bool PurchaseProductResult = false;

        public delegate void PurchaseResult(bool result, string ProductID);
        public static PurchaseResult PurchaseCompleted;

        public delegate void SetPriceOnLoadStoreInfo(Dictionary<string, string> pricesFromStore);
        
        public delegate void EnableFulfilledConsumable(string productID);
        
        public delegate void InitFlurry();

        public delegate void WinPushRecieved(string pushMessage);

        /// <summary>
        /// Product ID sent to PurchaseCompleted when the whole app, rather than a single product,
        /// is bought.
        /// </summary>
        public const string APPLICATION = "APP";

        public void ReportUnfulfilledConsumables()
        {
        }

        public static bool isProductActive(string ProductID)
        {
            return false;
        }
        
        public void PurchaseApp()
        {
            PurchaseCompleted(PurchaseAppResult, APPLICATION);     
        }

        /// <summary>
        /// isConsumable is never read, so consumable and non-consumable purchases report the same
        /// result.
        /// </summary>
        public void PurchaseProduct(string ProductID, bool isConsumable = false)
        {
            PurchaseCompleted(PurchaseProductResult, ProductID);             
        }

        public static bool isNetworkAvaliable()
        {
            return true;
        }

        public static void rateIt()
        {
        }

		public static bool IsFull 
		{
			get
            {
                return true;
			}
		}
        public static void SetCurrentThreadCulture(string culture)
        {
        }

        /// <summary>
        /// Callers assign these hooks, and nothing in this class invokes them.
        /// </summary>
        public static WinApp.SetPriceOnLoadStoreInfo GetPricesFromStore;
        public static WinApp.EnableFulfilledConsumable FulfilledConsumableNeedEnable;
        public static WinApp.InitFlurry FlurryStartSession;
        public static string pushChannelUri;
        public static WinApp.WinPushRecieved RecieveWinPush;

        public delegate void LoginResult(bool result, string token, string expirationDate = "", string userID = "");
        public static LoginResult loginResult;
    }
}
