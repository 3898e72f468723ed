/*
 * Wraps the Unibill in-app purchase library behind callbacks. initStart subscribes the handlers
 * and initialises Unibill, and onBillerReady caches the purchasable items and reports the state to
 * the stored callback. BuyItem stores the callbacks for one purchase before starting it by index
 * into that cache, and the event handlers forward to whichever callbacks are stored at that
 * moment. GetItems and BuyItem depend on onBillerReady having run, since items stays null until
 * then.
 */
using UnityEngine;

public class UnibillSys : Singleton<UnibillSys> {

	public delegate void CallBackInit(UnibillState state);
	public delegate void onPurchasedColl(Unibill.PurchaseEvent e);
	public delegate void onCancelledColl(PurchasableItem item);
	public delegate void onDeferredColl(PurchasableItem item);
	public delegate void onFailedColl(Unibill.PurchaseFailedEvent item);
	public delegate void onRestoreColl(bool flg);

	public readonly string PURCHASE_STAGE_ID = "jp.co.garlebex017_item02";

	void Awake() //シングルトンなのでインスタンスも作成
	{	
		if (this != Instance)
		{
			Destroy (this.gameObject);
			return;
		}
		DontDestroyOnLoad (this.gameObject);
		base.Awake ();
	}

	CallBackInit CallBack = null;
	// This is called at the start of your game to setup Unibill
	public void initStart(CallBackInit _call){

		// Without the inventory resource, the object is deactivated and no handler is subscribed,
		// so the init callback is not called.
		if (Resources.Load("unibillInventory.json") == null) {
			Debug.LogError("You must define your purchasable inventory within the inventory editor!");
			gameObject.SetActive(false);
			return;
		}
		// Stored before initialisation so onBillerReady can reach it; handlers are added with +=,
		// so calling initStart again subscribes each of them a second time.
		CallBack = _call;
		 
		// Subscribe to Unibill's events.
		Unibiller.onBillerReady += onBillerReady;
		Unibiller.onTransactionsRestored += onTransactionsRestored;
	
		Unibiller.onPurchaseFailed += onFailed;
		Unibiller.onPurchaseCompleteEvent += onPurchased;
		Unibiller.onPurchaseDeferred += onDeferred;
		
		// Initialise Unibill.
		Unibiller.Initialise();
	}

	// Called on initialisation complete.
	void onBillerReady(UnibillState state) {
		Debug.Log("onBillerReady:" + state);
		// Only the logging depends on success; items are cached and the callback runs even when
		// initialisation failed.
		if(state != UnibillState.INITIALISATION_FAILED) {

			Debug.Log("Available items:");
			foreach (PurchasableItem item in Unibiller.AllPurchasableItems){
				if(item.AvailableToPurchase){
					Debug.Log (string.Join(" - ",
					           new string[] {
						item.localizedTitle,
						item.localizedDescription,
						item.isoCurrencySymbol,
						item.priceInLocalCurrency.ToString(),
						item.localizedPriceString
					}));
				}
			}
		}
		// itemno in BuyItem is an index into this array, in the order Unibill returns it.
		items = Unibiller.AllPurchasableItems;

		if (CallBack != null) {
			CallBack (state);
		} else {
			Debug.Log("Callbackready");
		}
	}

	//復元で使う
	void onTransactionsRestored(bool success) {
	}
 
	// An item was successfully purchased.
	onPurchasedColl CollPurchased = null;
	void onPurchased(Unibill.PurchaseEvent e) {
		Debug.Log("Purchase OK: " + e.PurchasedItem.Id);
		Debug.Log("Receipt received: " + !string.IsNullOrEmpty(e.Receipt));
		Debug.Log(string.Format("{0} has now been purchased {1} times.", e.PurchasedItem.name, Unibiller.GetPurchaseCount(e.PurchasedItem)));
		
		// Each handler checks for null before forwarding, so any callback may be left unset.
		if (CollPurchased != null)
		{
			CollPurchased(e);
		}
	}

	PurchasableItem[] items;

	onCancelledColl CollCancelled = null;
	
	// Items cannot currently be purchased (e.g. waiting for ask-to-buy to complete)
	onDeferredColl CollDeferred = null;
	void onDeferred(PurchasableItem item) {
		//購入が保留された時のハンドル
		Debug.Log("Purchase deferred blud: " + item.Id);
		if (CollDeferred != null)
		{
			CollDeferred(item);
		}
	}
 
	onFailedColl CollFailed = null;
	void onFailed(Unibill.PurchaseFailedEvent e) {
		Debug.Log("Purchase failed: " + e.PurchasedItem.Id);
		Debug.Log(e.Reason);

		if (CollFailed != null)
		{
			CollFailed(e);
		}
	}

	onRestoreColl CollRestore = null;

	/* 上位で使っている関数
	 */

	public PurchasableItem[] GetItems()
	{
		return items;
	}
	 
	//Coinの購入
	public void BuyItem(int itemno,onPurchasedColl _CollPurchased,onCancelledColl _CollCancelled,onDeferredColl _CollDeferred,onFailedColl _CollFailed)
	{	
		// Each call replaces the previous purchase's callbacks, so only the latest caller hears
		// the result; an index outside items throws, and so does any call made before
		// onBillerReady has filled items.
		CollPurchased = _CollPurchased;
		CollCancelled = _CollCancelled;
		CollDeferred = _CollDeferred;
		CollFailed = _CollFailed;
		
		Unibiller.initiatePurchase(items[itemno]);
	}
	
	/***
	 * リストア
	 */ 
	public void Restore(onRestoreColl _restore){
		CollRestore = _restore;
		Unibiller.restoreTransactions();
	}
	
	public void ResetCallBack(){
	
		// Clears every stored callback, including the init one, so later events are only logged.
		CallBack = null;
		CollPurchased = null;
		CollCancelled = null;
		CollDeferred = null;
		CollFailed = null;
		CollRestore = null;
	
	}
}
