/*
 * Scrolls a single ticker label leftward across a panel and shows or hides it along with a sibling
 * "Belt" sprite. Awake caches the label's start position and the panel's view size and loads the
 * initial text. Each frame Update moves the label, polls fot for the current ticker text, and
 * toggles visibility with SetScrollView. It also resets the label to the start once it has fully
 * scrolled out.
 */
using UnityEngine;

public class LabelScrollView : MonoBehaviour {

	public Header_Footre fot;
	public GameObject scrollView;
	public GameObject infoLabel;
	public Transform labelLoopPos;
	public float speed;
	Vector2 scrollSize;
	Vector3 labelStartPosition;
	int textLength;
	bool once;
	UI2DSprite ui2dsp;
	public string info = string.Empty;

	/// <summary>
	/// 初期化
	/// </summary>
	void Awake() {
		// The belt sprite is a sibling under the same parent, so this component must sit next to
		// an object named "Belt".
		ui2dsp = transform.parent.Find("Belt").GetComponent<UI2DSprite>();
		labelStartPosition = labelLoopPos.localPosition;
		scrollSize = scrollView.GetComponent<UIPanel>().GetViewSize();
		SetLabelScroll(info);
	}

	/// <summary>
	/// 更新処理
	/// </summary>
	void Update() {
		infoLabel.transform.Translate(-speed * Time.deltaTime, 0f, 0f);
		string newText = fot.AddTeckerText();
		string nowText = infoLabel.GetComponent<UILabel>().text;
		// Text is loaded here only when the label is empty; otherwise the label keeps scrolling
		// its current text.
		if (newText != string.Empty) {
			if (nowText == string.Empty) {
				infoLabel.transform.localPosition = labelStartPosition;
				SetLabelScroll(newText);
				OnScrollView();
			}
			else {
				OnScrollView();
			}
		}
		else {
			OffScrollView();
		}

		// 左端まで流れたら先頭に戻す
		if (infoLabel.transform.localPosition.x < -(textLength + scrollSize.x / 2f)) {
			infoLabel.transform.localPosition = labelStartPosition;
			SetLabelScroll(newText);
		}
	}
	
	/// <summary>
	/// スクロールビュー
	/// </summary>
	void OnScrollView(){
		SetScrollView(true);
	}

	/// <summary>
	/// スクロールビュー解除
	/// </summary>
	void OffScrollView(){
		SetScrollView(false);
	}


	/// <summary>
	/// テキスト取得  
	/// </summary>
	string AddTeckerText()
	{
		string str = "１";
		string fot_text = str.Remove(Random.Range(0, str.Length));
		if (fot_text == string.Empty)
		{
			str = " ";
		}
		return fot_text;
	}

	// <summary>
	/// テキスト設定
	/// </summary>
	public void SetLabelScroll(string _text) {
		infoLabel.GetComponent<UILabel>().text = _text;
		infoLabel.transform.localPosition = labelStartPosition;
		// The width is read after the text is assigned, so the wrap check in Update uses the width
		// of the new text.
		textLength = infoLabel.GetComponent<UIWidget>().width;
	}


	/// <summary>
	/// スクロール設定
	/// </summary>
	/// <param name="_flg">真でOn</param>
	void SetScrollView(bool _flg) {
		ui2dsp.enabled = _flg;
		infoLabel.GetComponent<UILabel>().enabled = _flg;
	}
	
}
