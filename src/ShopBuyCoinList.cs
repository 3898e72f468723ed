/*
 * Shows the in-app coin packs and runs their purchase through the UnibillSys singleton. Start
 * either builds the list from items UnibillSys already holds, or starts its initialisation behind
 * a loading dialog and builds the list in onBillerReady2. Each row's buy button is named with its
 * item index. OnButton parses that name, locks the header and further taps with buyflg, shows a
 * processing popup and hands four result callbacks to BuyItem. Each callback clears buyflg and
 * re-enables the header buttons, and onPurchased adds the coins to PlayerData.
 */
using UnityEngine;

public class ShopBuyCoinList : MonoBehaviour
{

	const string DLC_ID = "episode2";
	public GameObject I_PrefButton;
    public GameObject I_GridObj;
    public UIGrid I_Grid;

	private Unibill.Demo.ComboBox box;
	private GUIContent[] comboBoxList;
	private GUIStyle listStyle;
	private int selectedItemIndex=0;
	private PurchasableItem[] items;
	public Font font;
    private int unityadsCoin = 500;
    /// <summary>
    /// True while a purchase is pending. OnButton and OnClickTokusyo ignore taps until a purchase
    /// callback or onBillerReady2 clears it.
    /// </summary>
    private bool buyflg = false;

	void Start()
	{
        GameObject Headerobj = GameObject.Find("Header_Footre_UIRoot");
        Headerobj.GetComponent<Header_Footre>().SetHeaderBackGround(1);
        Headerobj.GetComponent<Header_Footre>().DeleteBelt();
		// A null item list means UnibillSys has not been initialised in this run, and
		// initialisation happens only then.
		if(Singleton<UnibillSys>.Instance.GetItems() == null)
		{
			Logger.Log("初期化パターン");

		    Singleton<DialogN>.Instance.SetDialogWindow("PopUpLorde","Lorde_UI_Root","Lorde_Panel");
			Singleton<UnibillSys>.Instance.initStart(new UnibillSys.CallBackInit(onBillerReady2));
	
		}else{
			Logger.Log("初期化しない");
			items = Singleton<UnibillSys>.Instance.GetItems();
			showlist();
		}
	}

	private void onBillerReady2(UnibillState state)
	{//Unibillの初期化後に処理するイベント
		buyflg = false;
        UnityEngine.GameObject Headerobj = GameObject.Find("Header_Footre_UIRoot");
        Headerobj.GetComponent<Header_Footre>().SetButtonFlag(true);


		Logger.Log("onBillerReady:"+state);
		// On success, the list is built and the loading dialog closes a tenth of a second later.
		// On failure, the error popup's OK button returns to the main page.
		if(state == UnibillState.SUCCESS) 
		{
			Logger.Log("作成");
			items = Singleton<UnibillSys>.Instance.GetItems();
			Logger.Log("アイテムリスト取得:::"+items);
			Logger.Log("items.Length:"+items.Length);
			showlist();
			Invoke("InvokeDellWindow",0.1f);
		}else{
			Invoke("InvokeDellWindow",0.1f);
			PopUP.PopUPData data = new PopUP.PopUPData();
			data.TypeFlg = 1;
			data.title = "エラー";
			data.text = "課金処理の初期化に失敗しました。";
			data.Ok = new PopUP.CallOKButton(CallOK);
			data.Ng = null;
			Singleton<GameDataManagerN>.Instance.SetData<PopUP.PopUPData>(data,GameDataManagerN.GAME_DATA_TAG.POPUPDATA);//データの通知
			Singleton<DialogN>.Instance.SetDialogWindow("PopUP","PopUP_UI_Root","PopUP_Panel");
		}
	}

	public void InvokeDellWindow(){
		Singleton<DialogN>.Instance.DellDialogWindow();
	}

    private void CallOK(){

        Singleton<SeenSelectSysN>.Instance.SelectSeen((int)SeenSelectSysN.SEEN_DATA.MAINPAGE);
    }

	private void showlist(){
		// List index i becomes the button name in SetListItem, and that is the index OnButton
		// passes to BuyItem.
		for(int i=0;i<items.Length;i++){
				Logger.Log(": :::"+items[i].name+";;"+items[i].localizedTitle+";;"+items[i].localizedPriceString+"::"+items[i].description);
				SetListItem(items[i].name+"コイン購入",items[i].localizedPriceString+"で\n"+items[i].name+"コイン購入できます",items[i].localizedPriceString,i);
		}
		I_Grid.Reposition();
	}

	private void onTransactionsRestored (bool success) 
	{
		Logger.Log("Transactions restored.");
	}

	private void onPurchased (Unibill.PurchaseEvent e) 
	{
       	Logger.Log("buyflg: "+buyflg);
		Logger.Log("Purchase OK: " + e.PurchasedItem.Id);
		Logger.Log ("Receipt: " + e.Receipt);
		Logger.Log (string.Format("{0} has now been purchased {1} times.", e.PurchasedItem.name, Unibiller.GetPurchaseCount(e.PurchasedItem)));

        PlayerData player = Singleton<GameDataManagerN>.Instance.GetData<PlayerData>(GameDataManagerN.GAME_DATA_TAG.PLAYER_DATA);
        Logger.Log("コイン追加::"+e.PurchasedItem.name);
        // The pack name must parse as an integer because it is the coin amount: a pack named "500"
        // adds 500 coins.
        player.coin += int.Parse(e.PurchasedItem.name);
        player.Save();

        Logger.Log("buyflg: "+buyflg);

		PopUP.PopUPData data = new PopUP.PopUPData();
		data.TypeFlg = 1;
		data.title = "確認";
		data.text = "コインの購入が完了しました。";
		data.Ok = null;
		data.Ng = null;
		Singleton<GameDataManagerN>.Instance.SetData<PopUP.PopUPData>(data,GameDataManagerN.GAME_DATA_TAG.POPUPDATA);//データの通知
		Singleton<DialogN>.Instance.SetDialogWindow("PopUP","PopUP_UI_Root","PopUP_Panel");


        buyflg = false;
        GameObject Headerobj = GameObject.Find("Header_Footre_UIRoot");
        Headerobj.GetComponent<Header_Footre>().SetButtonFlag(true);
	}

    public void CallFinish(){

    }
	
	/// <summary>
	/// Cancelled, deferred and failed purchases all unlock the same way and close the processing
	/// popup without changing coins.
	/// </summary>
	private void onCancelled (PurchasableItem item) 
	{
        buyflg = false;
        GameObject Headerobj = GameObject.Find("Header_Footre_UIRoot");
        Headerobj.GetComponent<Header_Footre>().SetButtonFlag(true);
        Singleton<DialogN>.Instance.DellDialogWindow();
		Logger.Log("Purchase cancelled: " + item.Id);
	}

	private void onDeferred (PurchasableItem item) 
	{
        buyflg = false;
        GameObject Headerobj = GameObject.Find("Header_Footre_UIRoot");
        Headerobj.GetComponent<Header_Footre>().SetButtonFlag(true);
        Singleton<DialogN>.Instance.DellDialogWindow();
		Logger.Log("Purchase deferred blud: " + item.Id);
	}

	private void onFailed (Unibill.PurchaseFailedEvent item) 
	{
        buyflg = false;
        GameObject Headerobj = GameObject.Find("Header_Footre_UIRoot");
        Headerobj.GetComponent<Header_Footre>().SetButtonFlag(true);
        Singleton<DialogN>.Instance.DellDialogWindow();
		// PurchasedItem is checked for null in a failure event before it is logged.
		if(item.PurchasedItem != null) {
			Logger.Log("Purchase failed: " + item.PurchasedItem.Id);
		}
	}
	
	private void initCombobox()
	{
		items=Unibiller.AllPurchasableItems;
	}

	public void Update()
	{
	}

	public void OnButton(){
        Logger.Log("OnButton::::"+buyflg);
		// Taps are ignored during a scene fade and while a purchase is pending.
		if(Singleton<FadeMan>.Instance.isFading){return;}
        if(buyflg){return;}

		if(UIButton.current.name == "BackButton"){
			Singleton<SeenSelectSysN>.Instance.SelectSeen((int)SeenSelectSysN.SEEN_DATA.SHOP_ITEM);
		}else{
            // A button named "10" is ignored and starts no purchase.
            if(UIButton.current.name == "10"){return;}
            GameObject Headerobj = GameObject.Find("Header_Footre_UIRoot");
            Headerobj.GetComponent<Header_Footre>().SetButtonFlag(false);
            buyflg = true;
            Logger.Log("OnButton buyflg: "+buyflg);
            // Names other than BackButton are item indices set in SetListItem. The header is
            // locked and buyflg set before the popup and the BuyItem call.
            int itemNo = int.Parse(UIButton.current.name);
            
            PopUP.PopUPData data = new PopUP.PopUPData();
            data.TypeFlg = 3;
            data.title = " ";
            data.text = "処理中・・・・";
            data.Ok = null;
            data.Ng = null;
            Singleton<GameDataManagerN>.Instance.SetData<PopUP.PopUPData>(data,GameDataManagerN.GAME_DATA_TAG.POPUPDATA);//データの通知
            Singleton<DialogN>.Instance.SetDialogWindow("PopUP","PopUP_UI_Root","PopUP_Panel");
            
            Singleton<UnibillSys>.Instance.BuyItem(itemNo,new UnibillSys.onPurchasedColl(onPurchased),new UnibillSys.onCancelledColl(onCancelled),new UnibillSys.onDeferredColl(onDeferred),new UnibillSys.onFailedColl(onFailed));
        }

	}

	private void SetListItem(string name,string text,string coin,int id){
        // Rows are cloned from the I_PrefButton template under the grid, with local position and
        // scale reset. showlist repositions the grid once after all rows exist.
        GameObject obj = GameObject.Instantiate(I_PrefButton) as GameObject; 
        obj.SetActive(true);
        obj.transform.parent = I_GridObj.transform;
        obj.transform.localPosition = new Vector3(0,0,0);
        obj.transform.localScale = new Vector3(1,1,1);
        GameObject button = obj.transform.FindChild("BayButton").gameObject;
        button.SetActive(true);
        obj.transform.FindChild("name_Label").GetComponent<UILabel>().text=name;
        obj.transform.FindChild("text_Label").GetComponent<UILabel>().text=text;
        button.name = ""+id;
        button.transform.FindChild("BuyLabel").GetComponent<UILabel>().text=coin;
	}

    public void OnClickTokusyo(){
       
        // Opens the PopUPTokusho dialog unless a purchase is pending, the same guard OnButton
        // uses.
        if(buyflg){return;}
        Singleton<DialogN>.Instance.SetDialogWindow("PopUPTokusho","PopUPTokusho_UI_Root","PopUPTokusho_Panel");
    }
}
