/*
 * Lists upgrades to how many documents can be handled at once and sells them for coins. SetList
 * builds rows from ShopMaster.shop_data up to the player's current tier and enables only that
 * tier's row. OnButton_Back records the tapped row in BuyNo and opens a confirm or coin-shortage
 * popup. CallOK charges the price, sets PlayerData.dust, saves and rebuilds the list. Start
 * fetches playerData and shopdustdata once, and all of these share them.
 */
using UnityEngine;

public class ShopItemList : MonoBehaviour
{
	
    public GameObject I_PrefButton;
    public GameObject I_GridObj;
    public UIGrid I_Grid;

    private ShopMaster shopdustdata;
    private PlayerData playerData;
    /// <summary>
    /// Index into shop_data of the last tapped row. CallOK reads it, so OnButton_Back must set it
    /// first.
    /// </summary>
    private int BuyNo=-1;

	void Start()
	{
        shopdustdata = Singleton<GameDataManagerN>.Instance.GetData<ShopMaster>(GameDataManagerN.GAME_DATA_TAG.SHOP_MASTER);
        playerData = Singleton<GameDataManagerN>.Instance.GetData<PlayerData>(GameDataManagerN.GAME_DATA_TAG.PLAYER_DATA);
        SetList();
	}

	void Update()
	{
	}

    //リストの作成
    private void SetList(){
        // Rows run from 0 up to dust minus DEFAULT_DUST, capped at 13 rows. A player two tiers
        // above the default gets rows 2, 1 and 0, added in that descending order.
        int startList=playerData.dust-Singleton<GameDataManagerN>.Instance.DEFAULT_DUST+1;
        if(startList>13){startList=13;}

        for(int i=startList-1;i>=0;i--)
        {
            bool type=false;
            // Only the row whose index equals dust minus DEFAULT_DUST is enabled. Once that value
            // reaches 13, the cap leaves every row disabled.
            if(i>=playerData.dust-Singleton<GameDataManagerN>.Instance.DEFAULT_DUST)
            {
                type=true;
            }
            // para01 is the document count, both shown here and set on purchase; para02 is the
            // coin price.
            SetListItem(shopdustdata.shop_data[i].name,"同時に処理できる書類が"+shopdustdata.shop_data[i].para01+"個になります。",""+shopdustdata.shop_data[i].para02,i,type);
        }
        I_Grid.Reposition();
    }

    //リストボタンのイベント
    public void OnButton_Back(){

        if(Singleton<FadeMan>.Instance.isFading){return;}
        Singleton<SoundMan>.Instance.PlaySE("OK",1);

        if(UIButton.current.name == "BackButton"){
            Singleton<SeenSelectSysN>.Instance.SelectSeen((int)SeenSelectSysN.SEEN_DATA.SHOP_ITEM);
        }else{
            // Row button names are shop_data indices set in SetListItem.
            int btnID=int.Parse(UIButton.current.name);
            BuyNo=btnID;
            int yen=shopdustdata.shop_data[btnID].para02;
            int suu=shopdustdata.shop_data[btnID].para01;
            if(playerData.coin>=yen)
            {
                PopUP.PopUPData data = new PopUP.PopUPData();
                data.TypeFlg = 0;
                data.title = "購入";
                data.text = yen+"コインで「書類の数"+suu+"個」を\n購入しますか？";
                data.Ok = new PopUP.CallOKButton(CallOK);
                data.Ng = new PopUP.CallNGButton(CallNG);
                Singleton<GameDataManagerN>.Instance.SetData<PopUP.PopUPData>(data,GameDataManagerN.GAME_DATA_TAG.POPUPDATA);//データの通知
                Singleton<DialogN>.Instance.SetDialogWindow("PopUP","PopUP_UI_Root","PopUP_Panel");
            }else{
                PopUP.PopUPData data = new PopUP.PopUPData();
                data.TypeFlg = 1;
                data.title = "コイン不足";
                data.text = (yen-playerData.coin)+"枚コイン不足しています。";
                data.Ok = new PopUP.CallOKButton(CallOK);
                data.Ng = null;
                Singleton<GameDataManagerN>.Instance.SetData<PopUP.PopUPData>(data,GameDataManagerN.GAME_DATA_TAG.POPUPDATA);//データの通知
                Singleton<DialogN>.Instance.SetDialogWindow("PopUP","PopUP_UI_Root","PopUP_Panel");
            }
        }
        
    }

    //OKの時の処理
    private void CallOK()
    {
        int yen=shopdustdata.shop_data[BuyNo].para02;
        int suu=shopdustdata.shop_data[BuyNo].para01;
        Logger.Log("購入::"+yen+"::"+suu);

        playerData.coin-=yen;
        playerData.dust=suu;
        playerData.Save();
        // Object.Destroy takes effect at the end of the frame, so DetachChildren also removes the
        // children from the grid before SetList repositions it. The child named
        // ShopItemList_Button is not destroyed.
        foreach (Transform child in I_GridObj.transform) {

            if(child.name !="ShopItemList_Button")
            {
                GameObject.Destroy(child.gameObject);
            }
        }
        I_GridObj.transform.DetachChildren();
        SetList();

        Logger.Log("OK");
    }

    //NGの時の処理
    private void CallNG()
    {
        Logger.Log("NG");
    }

    //リスト追加
    private void SetListItem(string name,string text,string coin,int id,bool type){

        GameObject obj = GameObject.Instantiate(I_PrefButton) as GameObject;
        obj.SetActive(true);
        obj.transform.parent = I_GridObj.transform;
        obj.transform.localPosition = new Vector3(0,0,0);
        obj.transform.localScale = new Vector3(1,1,1);
        GameObject button = obj.transform.FindChild("BayButton").gameObject;
        button.SetActive(true);
        obj.transform.FindChild("name_Label").GetComponent<UILabel>().text=name;
        obj.transform.FindChild("text_Label").GetComponent<UILabel>().text=text;

        //ボタン登録
        EventDelegate newEventDelegate = new EventDelegate(this, "OnButton_Back");
        // OnButton_Back is bound by method name, so renaming that method breaks every row's click.
        button.GetComponent<UIButton>().onClick.Add(newEventDelegate);

        // Disabled rows keep Limit01Sprite visible; the enabled row hides it.
        if(!type)
        {
            button.GetComponent<UIButton>().isEnabled=false;
        }else{
            button.GetComponent<UIButton>().isEnabled=true;
             obj.transform.FindChild("Limit01Sprite").gameObject.SetActive(false);
        }
        button.name = ""+id;
        button.transform.FindChild("BuyLabel").GetComponent<UILabel>().text=coin;

        UI2DSprite itemSprite = obj.transform.FindChild("Image2_2DSprite").GetComponent<UI2DSprite>();
        itemSprite.sprite2D =  Singleton<SpriteMan>.Instance.GetSprite(ShopTypeList.ItemPath, "icon_item_14_02",true);
    }
}
