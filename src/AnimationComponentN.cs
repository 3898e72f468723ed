/*
 * Plays looping iTween effects on its own GameObject: a pulsing scale, a rocking rotation, or
 * alpha or green-channel color cycling, chosen by actionType. Start records the current local
 * transform and sprite or label color as defaults before anything moves. PlayAnimation fills the
 * Hashtables with iTween arguments and starts a tween for each non-null table. OnDisable and the
 * Stop methods halt all tweens and write the defaults back.
 */
using UnityEngine;
using System.Collections;


/// <summary>
/// 人とか自分以外を動かすだけ
/// </summary>
[AddComponentMenu("MyScript/Component/AnimationComponentN")]
public class AnimationComponentN : MonoBehaviour
{
	/// <summary>
	/// Each value picks one branch in PlayAnimation; COLOR and COLOR2 also pick the channel that
	/// UpdateHandler writes.
	/// </summary>
	public enum ACTION_TYPE
	{
		FUWAFUWA,	//ぴょこぴょこ
		KARAKARA,	//クルクル
		BUWABUWA,	//ぶうばぶうば
		
		COLOR,
		COLOR2,
		
		FADE,
	}
	
	//アクションタイプ
	public ACTION_TYPE actionType;
	
	
	
	///<summary>
	///自動でスタートするか
	///</summary>
	public bool defaultStart	=	true;
	

	//移動
	private Hashtable moveTable;
	//拡大縮小
	private Hashtable scaleTable;
	//回転
	private Hashtable rotateTable;
	//色
	private Hashtable colorTable;
	
	/// <summary>
	/// These are written by SetNowIsDefault and read by ResetTransform. defaultColor stays opaque
	/// white when the object has neither a UI2DSprite nor a UILabel.
	/// </summary>
	private Vector3	defaultPos		=	new Vector3();
	private Vector3	defaultScale	=	new Vector3();
	private Vector3	defaultRotate	=	new Vector3();
	private Color	defaultColor	=	new Color(1,1,1,1);
	
	private const	 int			OFF_NUMM		=	0;

	//Startでデフォルト位置を記録したか
	private bool	isStarted	=	false;

	void Awake ()
	{
	}

	
	// Use this for initialization
	void Start ()
	{
		//Start始めたときのデフォルト位置を設定
		isStarted	=	true;
		SetNowIsDefault();
	}
	
	
	///<summary>
	///動かす前の位置を記録しておく
	///</summary>
	public void SetNowIsDefault()
	{
		defaultPos		=	this.transform.localPosition;
		defaultScale	=	this.transform.localScale;
		defaultRotate	=	this.transform.localEulerAngles;
		
		UI2DSprite	ui	=	this.GetComponent<UI2DSprite>();
		if(ui != null)
		{
			defaultColor	=	ui.color;
		}
		
		// If both components are present, the label's color wins because it is read second.
		UILabel	l	=	this.GetComponent<UILabel>();
		if(l != null)
		{
			defaultColor	=	l.color;
		}
		
		// Calling this again later takes the current pose as the new rest pose. It also restarts
		// the animation when defaultStart is set.
		if(defaultStart)
		{
			PlayAnimation();
		}
	}

	/// <summary>
	/// 動かすの有効になったらアニメーション起動(初回はStartでデフォルト位置を記録してから)
	/// </summary>
	void OnEnable() {
		// Unity runs OnEnable before Start, so isStarted keeps the first enable from playing
		// before the defaults are recorded. Later re-enables replay from the rest pose that
		// OnDisable restored.
		if(defaultStart && isStarted)
		{
			PlayAnimation();
		}
	}
	
	/// <summary>
	/// 動かすの解除したらアニメーション停止
	/// </summary>
	void OnDisable() {
		StopAnimation();
	}
	
	/// <summary>
	/// 初期の位置に戻すだけ
	/// </summary>
	private void ResetTransform(Color	_color)
	{
		this.transform.localPosition		=	defaultPos;
		this.transform.localScale		=	defaultScale;
		this.transform.localEulerAngles	=	defaultRotate;
		UI2DSprite	ui	=	this.GetComponent<UI2DSprite>();
		if(ui != null)
		{
			ui.color	=	_color;
		}
		
		UILabel	l	=	this.GetComponent<UILabel>();
		if(l != null)
		{
			l.color	=	_color;
		}
	}
	
	
	
	
	
	/// <summary>
	/// アニメーション再生
	/// </summary>
	public void PlayAnimation()
	{
		//アクション対象毎の設定
		switch(actionType)
		{
		case ACTION_TYPE.FUWAFUWA:
			SetScaleParam(1.1F, 1.1F, 0.6F, iTween.EaseType.linear, iTween.LoopType.pingPong);
			break;
			
		case ACTION_TYPE.KARAKARA:
			// The object is first tilted to -5 degrees on z, so the pingPong rotation to 10 rocks
			// it between -5 and 10 every 0.6 s.
			this.transform.localEulerAngles	=	new Vector3(0, 0, -5);
			SetRotateParam(10.0F, 0.6F, iTween.EaseType.linear, iTween.LoopType.pingPong);
			break;
			
		case ACTION_TYPE.BUWABUWA:
			SetScaleParam(1.2F, 1.2F, 0.3F, iTween.EaseType.linear, iTween.LoopType.pingPong);
			break;
			
		case ACTION_TYPE.COLOR:
			// The value runs 1 to 0 and back, and UpdateHandler applies it as alpha, so the object
			// blinks out and in over 0.5 s each way.
			SetColorParam(1.0F, 0.0F, 0.5F, iTween.EaseType.easeInOutExpo, iTween.LoopType.pingPong);
			break;
		case ACTION_TYPE.COLOR2:
			SetColorParam(1.0F, 0.0F, 0.2f, iTween.EaseType.linear, iTween.LoopType.pingPong);
			break;
			
		case ACTION_TYPE.FADE:
			SetColorParam(0.0F, 1.0F, 0.8f, iTween.EaseType.linear, iTween.LoopType.pingPong);
			break;
		}
		
		//何かしたか
		//したらデータの方が設定されてるのでパラメータあてはめる
		if(moveTable != null)		iTween.MoveTo(this.gameObject, moveTable);
		// Each non-null table starts its own tween on this GameObject, so tweens of different
		// kinds can run together.
		if(scaleTable != null)	iTween.ScaleTo(this.gameObject, scaleTable);
		if(rotateTable != null)	iTween.RotateTo(this.gameObject, rotateTable);
		if(colorTable != null)	iTween.ValueTo(this.gameObject, colorTable);
	}
	
	/// <summary>
	/// 止める
	/// </summary>
	public void		StopAnimation()
	{
		// Stop with the GameObject halts every iTween on it, including the ValueTo that drives
		// color.
		iTween.Stop(this.gameObject);	//止める
		ResetTransform(defaultColor);	//初めの値に戻す
	}
	
	/// <summary>
	/// Unlike StopAnimation, this and StopAnimationSpriteOff restore the color as opaque white or
	/// fully transparent white rather than the recorded default.
	/// </summary>
	public void		StopAnimationSpriteOn()
	{
		iTween.Stop(this.gameObject);	//止める
		ResetTransform(new Color(1, 1, 1, 1));	//初めの値に戻す
	}
	
	public void		StopAnimationSpriteOff()
	{
		iTween.Stop(this.gameObject);	//止める
		ResetTransform(new Color(1, 1, 1, 0));	//初めの値に戻す
	}
	
	/// <summary>
	/// 座標移動アニメーション設定
	/// </summary>
	private void SetMoveParam(float _pos_x, float _pos_y, float _time, iTween.EaseType _ease, iTween.LoopType _loop)
	{
		// Clearing and reusing the table keeps Hashtable.Add from throwing on duplicate keys when
		// the animation is played again.
		if(moveTable	==	null)
		{
			moveTable	=	new Hashtable();
		}
		else
		{
			moveTable.Clear();
		}
		moveTable.Add("isLocal", true);
		moveTable.Add("x", _pos_x);
		moveTable.Add("y", _pos_y);
		moveTable.Add("time", _time);	//秒数
		moveTable.Add("easetype", _ease);	//アニメーション曲線
		moveTable.Add("looptype", _loop);	//ループ
		moveTable.Add("oncompletetarget", this.gameObject);
		moveTable.Add("oncompleteparams", 1);	//onCompleteに代入する引数(オブジェクトスタックで表示物切り替える)
	}
	
	/// <summary>
	/// 拡大縮小アニメーション設定
	/// </summary>
	private void SetScaleParam(float _scale_x, float _scale_y, float _time, iTween.EaseType _type, iTween.LoopType _loop)
	{
		if(scaleTable	==	null)
		{
			scaleTable	=	new Hashtable();
		}
		else
		{
			scaleTable.Clear();
		}
		scaleTable.Add("isLocal", true);
		scaleTable.Add("x", _scale_x);
		scaleTable.Add("y", _scale_y);
		scaleTable.Add("time", _time);	//秒数
		scaleTable.Add("easetype", _type);	//アニメーション曲線
		scaleTable.Add("looptype", _loop);	//ループ
		scaleTable.Add("oncompletetarget", this.gameObject);
		scaleTable.Add("oncompleteparams", 1);	//onCompleteに代入する引数(オブジェクトスタックで表示物切り替える)
	}
	
	/// <summary>
	/// 回転アニメーション設定
	/// </summary>
	private void SetRotateParam(float _rotate_z, float _time, iTween.EaseType _type, iTween.LoopType _loop)
	{
		if(rotateTable	==	null)
		{
			rotateTable	=	new Hashtable();
		}
		else
		{
			rotateTable.Clear();
		}
		rotateTable.Add("isLocal", true);
		rotateTable.Add("z", _rotate_z);
		rotateTable.Add("time", _time);	//秒数
		rotateTable.Add("easetype", _type);	//アニメーション曲線
		rotateTable.Add("looptype", _loop);	//ループ
		rotateTable.Add("oncompletetarget", this.gameObject);
		rotateTable.Add("oncompleteparams", 1);	//onCompleteに代入する引数(オブジェクトスタックで表示物切り替える)
	}
	
	/// <summary>
	/// 色アニメーション設定
	/// </summary>
	private void SetColorParam(float _from, float _to, float _time, iTween.EaseType _type, iTween.LoopType _loop)
	{
		if(colorTable	==	null)
		{
			colorTable	=	new Hashtable();
		}
		else
		{
			colorTable.Clear();
		}
		
		colorTable.Add("isLocal", true);
		colorTable.Add("from", _from);
		colorTable.Add("to", _to);
		colorTable.Add("time", _time);	//秒数
		colorTable.Add("easetype", _type);	//アニメーション曲線
		colorTable.Add("looptype", _loop);	//ループ
		
		// iTween calls UpdateHandler on this GameObject every frame with the current value between
		// from and to.
		colorTable.Add("onupdate", "UpdateHandler");	//イベントコールバック関数
		colorTable.Add("oncompletetarget", this.gameObject);
		colorTable.Add("oncompleteparams", 1);	//onCompleteに代入する引数(オブジェクトスタックで表示物切り替える)
	}
	
	
	/// <summary>
	/// Writes the tween value into one channel of whichever of UI2DSprite and UILabel exist: alpha
	/// for COLOR, green for COLOR2. Other action types change nothing. For example, COLOR at 0.25
	/// leaves a white sprite at alpha 0.25.
	/// </summary>
	void UpdateHandler(float value)
	{
		switch(actionType)
		{
			case ACTION_TYPE.COLOR:
			{
				UI2DSprite	ui	=	this.GetComponent<UI2DSprite>();
				if(ui != null)
				{
					// Color is a struct returned by a property, so it has to be copied, changed
					// and assigned back.
					Color	c	=	ui.color;
					c.a	=	value;
					ui.color	=	c;
				}
				
				UILabel	l	=	this.GetComponent<UILabel>();
				if(l != null)
				{
					Color	c	=	l.color;
					c.a	=	value;
					l.color	=	c;
				}
			}
				break;
			case ACTION_TYPE.COLOR2:
			{
				UI2DSprite	ui	=	this.GetComponent<UI2DSprite>();
				if(ui != null)
				{
					Color	c	=	ui.color;
					c.g	=	value;
					ui.color	=	c;
				}
				
				UILabel	l	=	this.GetComponent<UILabel>();
				if(l != null)
				{
					Color	c	=	l.color;
					c.g	=	value;
					l.color	=	c;
				}
			}
				break;
		}
	}
	
	//コンプリート毎にやるやつ
	private void OnComplete(int num)
	{
	}
}
