/*
 * Shows one dialog panel for tutorials and errors. Each tutorial appears only once, tracked by
 * persisted flags, while error dialogs always appear and type 1 returns the player to the title
 * when confirmed. Awake loads the flags and finds the labels and panel by name, so it must run
 * before any dialog call. Rijndael helpers encrypt strings to Base64 and back.
 */
using UnityEngine;




using System.Security.Cryptography;
using System.IO;
using System;


public class TutrialN : MonoBehaviour {

	public class TutrialSaveData{
		/// <summary>
		/// One flag per tutorial id, 64 slots; true means that tutorial was already shown.
		/// </summary>
		public bool[] flg=new bool[64];


	}

	TutrialSaveData tutrialFlgData;

	/// <summary>
	/// Implicit numbering runs START_0..START_3 as 0..3 and GAME_0..GAME_5 as 4..9; ERROR01 jumps
	/// to 20.
	/// </summary>
	public enum TUTRIAL_ID{


		TUTRIAL_START_0=0,
		TUTRIAL_START_1,//最初の画面
		TUTRIAL_START_2,
		TUTRIAL_START_3, 


		TUTRIAL_GAME_0,//初めてゲームにはいった場合
		TUTRIAL_GAME_1,//推測が足りなかった場合
		TUTRIAL_GAME_2,
		TUTRIAL_GAME_3,
		TUTRIAL_GAME_4,
		TUTRIAL_GAME_5,


		TUTRIAL_ERROR01=20,//エラー終了


	}

	UILabel TextData;
	UILabel TitleTextData;



	GameObject TutrialRoot;

	/// <summary>
	/// 0 marks a tutorial and 1 an error that returns to the title; StartErrorDialogText can store
	/// any other value.
	/// </summary>
	int DialogType;
	int DialogID;




	string[] message ={

		"さっそくパズルに挑戦！ \nメインマップ上に表示された【エリア】をタッチして【マネーミッション】モードで遊んでみよう。",

	};
	/// <summary>
	/// Each string is UTF-8 encoded as it stands, so it must encode to 32 bytes to fit the 256-bit
	/// key and block size.
	/// </summary>
	string KEY = "YOUR_32_CHARACTER_KEY_HERE______" ; //秘密鍵(32文字)
	string IV =  "YOUR_32_CHARACTER_IV_HERE_______" ; //初期ベクトル(32文字)

	void Awake () {

		// On first run there are no saved flags, so an all-false set is created and saved at once.
		tutrialFlgData = Singleton<SaveDataN>.Instance.LoadData<TutrialN.TutrialSaveData>(SaveDataN.DATA_TAG.TUTRIAL_DATA);
		if (tutrialFlgData == null){
			tutrialFlgData=new TutrialSaveData();
			Singleton<SaveDataN>.Instance.SaveData(tutrialFlgData, SaveDataN.DATA_TAG.TUTRIAL_DATA);
		}

		TextData=GameObject.Find("TutrialN_Label").GetComponent<UILabel>();
		TitleTextData=GameObject.Find("TutrialN_TitleLabel").GetComponent<UILabel>();

		TutrialRoot=GameObject.Find("TutrialN_UI_Panel");
		TutrialRoot.SetActive(false);

	}

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}


	public void StartTutrialDialog(int id){


		// id must fall within both the 64 flags and the message array; a tutorial already shown is
		// skipped silently.
		if(!tutrialFlgData.flg[id]){

		TutrialRoot.SetActive(true);


		tutrialFlgData.flg[id]=true;

		TitleTextData.text="【チュートリアル】";
		TextData.text=message[id];


		string encrypted=encrypt(message[id]);
		string decrypted=decrypt(encrypted);


		DialogID=id;
		DialogType=0;




		// Saving right away keeps the tutorial from reappearing after a restart.
		Singleton<SaveDataN>.Instance.SaveData(tutrialFlgData, SaveDataN.DATA_TAG.TUTRIAL_DATA);
		}


	}
	public void StartErrorDialog(int id){
	
		TutrialRoot.SetActive(true);
		
		TextData.text=message[id];
		
		TitleTextData.text="【エラー】";
		
		
		DialogType=1;
		DialogID=id;
		
	
	}

	public void StartErrorDialogText(int type,string title,string mes){
		
		TutrialRoot.SetActive(true);
		
		TextData.text=mes;
		
		TitleTextData.text=title;
		
		
		DialogType=type;
		
		
	}

	/// <summary>
	/// Closes any dialog; only type 1 also fades to the TitleN scene, and other types just close.
	/// </summary>
	public void OKButtonOn(){

		Singleton<SoundMan>.Instance.PlaySE("SE16");
		TutrialRoot.SetActive(false);





		if(DialogType>=1){

			//エラー画面の場合


			if(DialogType==1){
				
				Singleton<FadeMan>.Instance.LoadLevel("TitleN", 0.5f);//タイトルへ強制送還

			}

		}

	}





	public string encrypt(string clearText){
		return EncryptRJ256(KEY, IV, clearText);

	}

	public string decrypt(string encryptText){

		return DecryptRJ256(KEY, IV, encryptText);
	}
	/// <summary>
	/// AES256で暗号化
	/// </summary>
	/// <param name="pkey">32文字</param>
	/// <param name="piv">32文字</param>
	/// <param name="clearText">評文</param>
	/// <returns>暗号化文</returns>
	/// 
	public  string EncryptRJ256(string pkey, string piv, string clearText){

		RijndaelManaged rijndael = new RijndaelManaged();
		rijndael.Padding = PaddingMode.PKCS7;
		rijndael.Mode = CipherMode.CBC;
		rijndael.KeySize = 256;
		rijndael.BlockSize = 256;
		
		
		// PKCS7 pads to whole 32-byte blocks: 10 plaintext bytes become 32, and exactly 32 become
		// 64, which Base64 turns into 88 characters.
		byte[] key = System.Text.Encoding.UTF8.GetBytes(pkey);
		byte[] vec = System.Text.Encoding.UTF8.GetBytes(piv);
		
		ICryptoTransform encryptor = rijndael.CreateEncryptor(key, vec);
		
		MemoryStream msEncrypt = new MemoryStream();
		CryptoStream csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write);

		byte[] clearBytes = System.Text.Encoding.UTF8.GetBytes(clearText);
		csEncrypt.Write(clearBytes, 0, clearBytes.Length);
		csEncrypt.FlushFinalBlock();
		
		byte[] encryptBytes = msEncrypt.ToArray();
		
		return(System.Convert.ToBase64String(encryptBytes));
	}
	// <summary>
	/// AES256で暗号化したのを復号
	/// </summary>
	/// <param name="pkey">32文字</param>
	/// <param name="piv">32文字</param>
	/// <param name="encryptedText">暗号化文</param>
	/// <returns>評文</returns>
	/// 
	public string DecryptRJ256(string pkey, string piv, string encryptedText){
		RijndaelManaged rijndael = new RijndaelManaged();
		rijndael.Padding = PaddingMode.PKCS7;
		rijndael.Mode = CipherMode.CBC;
		rijndael.KeySize = 256;
		rijndael.BlockSize = 256;
		
		byte[] key = System.Text.Encoding.UTF8.GetBytes(pkey);
		byte[] vec = System.Text.Encoding.UTF8.GetBytes(piv);
		ICryptoTransform decryptor = rijndael.CreateDecryptor(key, vec);
		
		byte[] encryptBytes = System.Convert.FromBase64String(encryptedText);


		
		// Plaintext is never longer than the ciphertext, so this buffer suffices; only the first
		// read bytes are decoded.
		byte[] decryptBytes = new byte[encryptBytes.Length];


		MemoryStream msDecrypt = new MemoryStream(encryptBytes);
		CryptoStream csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read);
		
		// Read may return fewer bytes than asked, so it loops until the stream reports 0.
		int read = 0, n;
		while ((n = csDecrypt.Read(decryptBytes, read, decryptBytes.Length - read)) > 0) read += n;
		return(System.Text.Encoding.UTF8.GetString(decryptBytes, 0, read));
	}




}
