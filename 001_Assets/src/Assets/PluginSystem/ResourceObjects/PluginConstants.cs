/// <summary>
/// Holds the store names and the purchase results shared by the store components, plus two callback
/// shapes: one receives a purchase result, the other the data of a completed purchase.
/// </summary>
public class PluginConstants
{
	public enum StoreNames
	{
		NotSetted,
		GooglePlay,
		AmaznStore,
		SamsungStore,
		TStore,
		YandexStore,
		NokiaXStore,
		AppleStore,
		WindowsPhoneStore,
		WindowsStore,
		FBPayments
	}

	public enum Orientation
	{
		NotSetted
	}

	public enum PurchaseTransactionResult
	{
		TransactionSuccess,
		TransactionFailed,
		TransactionCanceled
	}

	public delegate void PurchaseTransactionResultDelegate(PurchaseTransactionResult result);
	public delegate void PurchaseCompleteDelegate(string purchaseData);
}
