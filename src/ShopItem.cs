/*
 * Shop menu scene. On start, when the header object exists, it restyles the shared header:
 * background 1, belt removed, buttons enabled and parameters played. OnButton routes taps by
 * button name to the item list, type list, coin purchase, military or main page scene.
 */
using UnityEngine;
public class ShopItem : MonoBehaviour
{

    private ShopMaster data;
    void Start()
    {
        data = Singleton<GameDataManagerN>.Instance.GetData<ShopMaster>(GameDataManagerN.GAME_DATA_TAG.SHOP_MASTER);
        GameObject Headerobj = GameObject.Find("Header_Footre_UIRoot");
        if(Headerobj != null){
            Headerobj.GetComponent<Header_Footre>().SetHeaderBackGround(1);
            Headerobj.GetComponent<Header_Footre>().DeleteBelt();
            Headerobj.GetComponent<Header_Footre>().SetButtonFlag(true);
            Headerobj.GetComponent<Header_Footre>().PlayParam();
        }
    }

    void Update()
    {
    }


    public void OnButton()
    {
        // Taps during a fade are ignored. Otherwise the sound plays and the header is reset to
        // background 0 before the name is matched, even for a name that matches no scene.
        if(Singleton<FadeMan>.Instance.isFading){return;}
        Singleton<SoundMan>.Instance.PlaySE("OK",1);

        GameObject Headerobj = GameObject.Find("Header_Footre_UIRoot");
        if(Headerobj != null){
            Headerobj.GetComponent<Header_Footre>().SetHeaderBackGround(0);
            Headerobj.GetComponent<Header_Footre>().DeleteBelt();
        }


        if (UIButton.current.name == "ItemSuuButton")
        {
            Singleton<SeenSelectSysN>.Instance.SelectSeen((int)SeenSelectSysN.SEEN_DATA.SHOP_ITEMLIST);
        }
        else if (UIButton.current.name == "ItemTypeButton")
        {
            Singleton<SeenSelectSysN>.Instance.SelectSeen((int)SeenSelectSysN.SEEN_DATA.SHOP_TYPELIST);
        }
        else if (UIButton.current.name == "BackButton")
        {
            Singleton<SeenSelectSysN>.Instance.SelectSeen((int)SeenSelectSysN.SEEN_DATA.MAINPAGE);
        }
        else if (UIButton.current.name == "CoinButton")
        {
            Singleton<SeenSelectSysN>.Instance.SelectSeen((int)SeenSelectSysN.SEEN_DATA.SHOP_BUY_COIN_LIST);
        }
        else if (UIButton.current.name == "MilitaryforcesButton")
        {
            Singleton<SeenSelectSysN>.Instance.SelectSeen((int)SeenSelectSysN.SEEN_DATA.SHOP_MILITARY);
        }

    }
}
