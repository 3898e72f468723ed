/*
 * Static helpers with no state of their own. They parse numbers and letters out of names, order
 * transforms, size and layer NGUI sprites, start iTween moves, and convert between ID lists and
 * flag arrays. Some also call into the game's singletons for dialogs, game over and item drops.
 * Helpers that touch scene objects find them by fixed names on each call.
 */
using UnityEngine;
using System.Collections;

public static class CommonN
{
	public static readonly int CLEAR_FLAG = 99;
	
	public delegate void CommonCallback();
	
	/// <summary>
	/// Strips every non-digit and parses the rest, so "Item12b3" gives 123. int.Parse throws when
	/// no digit remains or the number exceeds the int range.
	/// </summary>
	public static int GetIntFromString(string text)
	{
		System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(@"[^0-9]");
		return int.Parse( regex.Replace(text, ""));
	}
	
	public static string GetString(string text)
	{
		System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(@"[^A-Z]", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
		return regex.Replace(text, "");
	}
	
	/// <summary>
	/// Gives the direction from _p1 to _p2 in degrees, from -180 to 180, measured counterclockwise
	/// from +x. For (0,0) to (0,1) it returns 90.
	/// </summary>
	public static float GetAngle(Vector2 _p1, Vector2 _p2)
	{
		float dx = _p2.x - _p1.x;
		float dy = _p2.y - _p1.y;
		
		float rad = Mathf.Atan2(dy,dx);
		
		float angle = rad * Mathf.Rad2Deg;
		
		return angle;
	}
	
	public static Rect CreateRect(UI2DSprite _sp1, UI2DSprite _sp2, float _x = 0, float _y = 0)
	{
		Rect r = new Rect();
		// With _sp1 100 wide at x 0 and _sp2 20 wide, the rect starts at x 10 and is 80 wide.
		r.x = _sp1.transform.localPosition.x + _sp2.width / 2;
		r.y = _sp1.transform.localPosition.y - _y;
		r.width = _sp1.width - _sp2.width;
		r.height = _sp1.height - _y;
		
		return r;
	}
	
	public static void SetAndSortDepth(UI2DSprite[] _sprites, int _base_depth)
	{
	}
	
	public static Vector3[] GetChildsPosition(Transform _parent)
	{
		var childs = new System.Collections.Generic.List<Transform>();
		
		System.Collections.Generic.List<Vector3> list = new System.Collections.Generic.List<Vector3>();
		
		int count = _parent.childCount;
		Transform[] trans = new Transform[count];
		for(int i = 0; i < count; i++)
		{
			trans[i] = _parent.GetChild(i);
		}
		childs.AddRange(trans);
		
		// Children are ordered by the number inside their names, so "P10" comes after "P2", where
		// string order would put it first.
		childs.Sort(new System.Comparison<Transform>(Number));
		foreach( Transform t2 in childs)
		{
			list.Add(new Vector3(t2.localPosition.x, t2.localPosition.y, t2.localPosition.z));
		}
		
		return list.ToArray();
	}
	
	public static int Number(Transform _a, Transform _b)
	{
		return GetIntFromString( _a.name) - GetIntFromString( _b.name);
	}
	
	
	public static void SetDimensions(UI2DSprite _ui2dsp, float rate = 1){
		if(_ui2dsp.sprite2D != null){
			// Rate 0.5 on a 101-pixel-wide texture rect gives a width of 51, because the result is
			// rounded up.
			_ui2dsp.SetDimensions( Mathf.CeilToInt(_ui2dsp.sprite2D.textureRect.width * rate), Mathf.CeilToInt( _ui2dsp.sprite2D.textureRect.height *rate));
		}
	}
	
	/// <summary>
	/// Bubble sort by local y, highest first. It reorders the passed array in place and stops early
	/// after a pass with no swaps.
	/// </summary>
	public static Transform[] SortByLocalPositionY(Transform[] _sp)
	{
		for(int i=0; i<_sp.Length; ++i)
		{
			//swapしたことがあるかどうか
			bool zero_swap = true;
			for(int j=0; j<_sp.Length-1; ++j)
			{
				if(_sp[j].localPosition.y < _sp[j+1].localPosition.y)
				{
					Transform tmp = _sp[j];
					_sp[j] = _sp[j+1];
					_sp[j+1] = tmp;
					
					zero_swap = false;
				}
			}
			
			//swapしたことがなかったら終了
			if(zero_swap)break;
		}
		return _sp;
	}
	
	public static Sprite SerchSpriteByName(Sprite[] _sprites, string _name)
	{
		foreach(Sprite sp in _sprites)
		{
			if(sp.name == _name)return sp;
		}
		return null;
	}
	
	
	public static GameObject GetUseEffect(string _effect_parent)
	{
		//エフェクト親オブジェクト
		var move_effects = GameObject.Find(_effect_parent).transform;

		// The first inactive child is taken as a free pooled effect and activated before it is
		// returned. It stays taken until someone deactivates it.
		for(int i=0; i<move_effects.childCount; ++i)
		{
			var obj = move_effects.GetChild(i);
			if(!obj.gameObject.activeSelf)
			{
				obj.gameObject.SetActive(true);
				return obj.gameObject;
			}
		}
		
		Logger.LogError("_effect_parent の子エフェクトがすべて使用中です");
		return null;
	}
	
	
	public static void MovePosition(
		GameObject _target_object,
		float _x,
		float _y,
		float _time,
		GameObject _callback_object
	)
	{
		var table = new System.Collections.Hashtable();
		table.Clear();
		table.Add("islocal", true);
		table.Add("easeType", iTween.EaseType.linear);
		table.Add("x", _x);
		table.Add("y", _y);
		table.Add("time", _time);
		table.Add("oncomplete", "CompleteHandler");
		// When the move ends, iTween calls CompleteHandler on _callback_object with the moved
		// object as its argument.
		table.Add("oncompleteparams",  _target_object);
		table.Add("onCompleteTarget", _callback_object);

		iTween.MoveTo(_target_object, table);

	}
	
	/// <summary>
	/// Returns the 1-based position of a random nonzero entry, so {0,5,0,7} gives 2 or 4. A
	/// non-empty all-zero array gives 1, since Range(0,0) returns 0.
	/// </summary>
	public static int RandomRangeCostum(int[] _id)
	{
		int[] indexes = new int[_id.Length];
		int j = 0;
		for(int i=0;i<_id.Length;++i)
		{
			if(_id[i] != 0)
			{
				indexes[j] = i;
				j++;
			}
		}
		int rand = UnityEngine.Random.Range(0, j);
		return indexes[rand] +1;
	}
	
	
	public static void SortSpriteDepth(Transform[] _sp, int _base_depth)
	{
		// Higher objects get lower depths, so objects lower on screen draw over them.
		Transform[] trans = SortByLocalPositionY(_sp);
		int dep = _base_depth;
		foreach(Transform t in trans)
		{
			UI2DSprite ui2d = t.GetComponent<UI2DSprite>();
			if(ui2d != null)
			{
				Transform shadow = t.FindChild("Shadow");
				// A plain sprite is layered only if it has a Shadow child: the shadow takes dep,
				// the sprite dep+1, and dep advances by two.
				if(shadow != null)
				{
					shadow.GetComponent<UI2DSprite>().depth = dep;
					
					ui2d.depth = dep+1;
					dep+=2;
				}
			}
			else
			{
				string[] rot_path = new string[]{
					"Body/Shadow",
					"Body/Food/RightRoot/Right",
					"Body/Food/LeftRoot/Left",
					"Body/BodyRoot/Body",
					"Body/BodyRoot/Body/Weapon",
				};
				// Each part that exists gets the next depth in this list's order, so the shadow
				// sits under the feet, the feet under the body, and the weapon on top.
				for(int i=0; i<rot_path.Length; ++i)
				{
					Transform pc_focus = t.FindChild(rot_path[i]);
					
					if(pc_focus != null) 
					{
						SetDepth(pc_focus.GetComponent<UI2DSprite>(), dep);
						dep++;
					}
				}
			}
		}
	}
	
	public static void SetDepth(UI2DSprite _ui2dsp, int _depth)
	{
		_ui2dsp.depth = _depth;
	}
	
	public static int[] ChangeFlagListFromIDList(int[] _ids)
	{
		// The array length is the last ID, so IDs must be 1-based with the largest last. {2,5}
		// gives {0,1,0,0,1}.
		int[] flgs = new int[_ids[_ids.Length - 1]];
		
		for(int i=0; i<_ids.Length; ++i)
		{
			flgs[_ids[i]-1] = 1;
		}
		
		return flgs;
	}
	
	public static int GetIDInIDList(int _start, int[] _flags)
	{
		// Scans from index _start and returns the 1-based ID of the first set flag, or -1. With
		// {0,1,0,0,1} and _start 2 it returns 5.
		if(_start == -1)return -1;
		
		int id = -1;
		for(int i=_start; i<_flags.Length; ++i)
		{
			if(_flags[i] == 1)
			{
				id = i+1;
				break;
			}
		}
		return id;
	}
	
	public static void SetButtonSprite(Transform _transform, Sprite _sprite)
	{
		//スプライト切り替える
		UI2DSprite ui2d = _transform.GetComponent<UI2DSprite>();
		ui2d.sprite2D = _sprite;
		//UIButtonのスプライト切り替える
		UIButton ui = _transform.GetComponent<UIButton>();
		ui.normalSprite2D	= _sprite;
	}
	
	public static bool PlayFlash(string _fileName, LWFAnimation.CallBackFlashAnimation _call, bool _add = true, bool _btn = true)
	{
		GameObject root = GameObject.Find("FlashAnimationRoot");
		if(root	==	null){Logger.Log("フラッシュルートオブジェクトがありません");}
		if(root.transform.childCount == 0){Logger.Log("フラッシュオブジェクトがありません");}
		
		var flash = root.transform.GetChild(0).GetComponent<LWFAnimation>();
		
		if(flash == null){Logger.Log("LWFAnimationがいません");}
		
		return flash.PlayFlashAnimation(_fileName, _call, _add, _btn);
	}
	
	public static bool PlayITween(PlayerController _controll, Vector3 _vec, int _x, int _y, float _time, string _call, GameObject _obj, int _param)
	{
		//コントロールをプレイヤーの位置に持ってくる
		_controll.transform.localPosition = _vec;
		System.Collections.Hashtable param = new System.Collections.Hashtable();
		
		//プレイヤーを移動させる
		param.Add("islocal", true);
		param.Add("x", _x);
		param.Add("y", _y);
		param.Add("time", _time);
		param.Add("easetype", iTween.EaseType.linear);
		param.Add("oncompletetarget", _obj);
		param.Add("oncomplete", _call);
		param.Add("oncompleteparams", _param);
		
		iTween.MoveTo(_controll.gameObject, param);
		
		return true;
	}
	
	public static void ShowDialog(PopUP.PopUPData _setdata)
	{
		Singleton<GameDataManagerN>.Instance.SetData<PopUP.PopUPData>( _setdata , GameDataManagerN.GAME_DATA_TAG.POPUPDATA);
		Singleton<DialogN>.Instance.SetDialogWindow(
			"PopUP",
			"PopUP_UI_Root",
			"PopUP_Panel"
		);
	}
	
	
	public static void StartGameOver(string _type)
	{
		//ゲームオーバーデータを設定
		Singleton<GameDataManagerN>.Instance.SetData<GameOverData>( new GameOverData(_type, -1) , GameDataManagerN.GAME_DATA_TAG.GAME_OVER);
		//シーン切り替えしまっせ
		Singleton<SeenSelectSysN>.Instance.SelectSeen((int)SeenSelectSysN.SEEN_DATA.GAMEOVER);
	}
	
	/// <summary>
	/// This overload leaves whatever GameOverData was last stored unchanged.
	/// </summary>
	public static void StartGameOver()
	{
		Singleton<SeenSelectSysN>.Instance.SelectSeen((int)SeenSelectSysN.SEEN_DATA.GAMEOVER);
	}
	
	public static void SetGameOver(GameOverData _data)
	{
		Singleton<GameDataManagerN>.Instance.SetData<GameOverData>( _data , GameDataManagerN.GAME_DATA_TAG.GAME_OVER);
	}
	
	public static void PresentItem(bool _max, Generator.GeneRateType _type = Generator.GeneRateType.ITEM_NORMAL)
	{
		PlayerData pd = Singleton<GameDataManagerN>.Instance.GetData<PlayerData>( GameDataManagerN.GAME_DATA_TAG.PLAYER_DATA );
		// Drops one item per child of "Items" plus 3, so 4 existing items give 7. With _max it
		// drops the player's dust plus 3.
		int item_num = GameObject.Find("Items").transform.childCount + 3;
		//数字移動をMAXまでやる場合はドロップもMAXまで落とす
		if(_max)
		{
			item_num = pd.dust + 3;
		}
		
		//コントロールの生成をする
		Generator gen = GameObject.Find("GameMainUIRoot").GetComponent<Generator>();
		//通常ドロップを設定
		Generator.GeneratorData gene = gen.GetGeneraterData(_type);
		gen.ForcedGenerate(gene, item_num, 0);
	}
}
