/*
 * Shows an integer as a row of digit sprites on UI2DSprite slots, SpriteRenderer slots or both.
 * For each slot, GetValue reads one decimal place from the value's string, so slot index i shows
 * the 10^i digit. Slots above the value's length are hidden unless zeroType is TYPE_ZERO.
 */
using UnityEngine;

//ふんわり数字
[AddComponentMenu("MyScript/sprite/DigitsAction")]
public class DigitsAction : MonoBehaviour
{
	public enum PIVOT_TYPE
	{
		TYPE_RIGHT,
		TYPE_LEFT,
		TYPE_CENTER,
	}

	public enum ZERO_TYPE
	{
		TYPE_NON,
		TYPE_ZERO,
	}

	[Header("SpriteRenderer用")]
	[SerializeField]
	private SpriteRenderer[] spriteRenderers;
	
	
	[Header("NGUI ui2DSprite用")]
	[SerializeField]
	private UI2DSprite[] ui2dSprites;
	
	[SerializeField]
	private ZERO_TYPE    zeroType;
	// 数字のスプライト //0 1 2 3 4 5 6 7 8 9
	[SerializeField]
	private Sprite[]     digitSprites;

	/// <summary>
	/// digitSprites is indexed by digit value, so it needs an entry for each of 0 to 9.
	/// </summary>
	public void ChangeDigits(int _value)
	{
		// UI2d
		if (ui2dSprites != null)
		{
			// 設定されたスプライトの桁数より多い場合はエラー
			if (_value.ToString().Length > digitSprites.Length)
			{
				// Only logs and carries on; the check is against the digit sprite count, not the
				// slot count.
				Logger.LogError("表示出来る桁数を超過しています。  name : " + gameObject.name + " val : " + _value);
			}

			string strVal = string.Format("{0:D3}", (_value + ""));


			// 値をスプライトに当てはめる
			for (int i = 0; i < ui2dSprites.Length; i++)
			{
				// Slot i takes the 10^i place: for 345, slot 0 gets 5, slot 1 gets 4 and slot 2
				// gets 3.
				int digit = GetValue(strVal, i);
				ui2dSprites[i].sprite2D = digitSprites[digit];
				ui2dSprites[i].enabled = true;
			}

			// 上位の桁を表示しないようにする処理
			for (int j = 0; j < ui2dSprites.Length; j++)
			{
				int digit = GetValue(strVal, j);
				// For 7 with three slots, strVal is "7", so slots 1 and 2 read 0 at j >= 1 and are
				// hidden; TYPE_ZERO keeps them, showing 007.
				if (zeroType != ZERO_TYPE.TYPE_ZERO && j >= strVal.Length && digit == 0)
				{
					ui2dSprites[j].enabled = false;
				}
			}
		}


		// SpriteRandere
		if (spriteRenderers != null)
		{
			// 設定されたスプライトの桁数より多い場合はエラー
			if (_value.ToString().Length > digitSprites.Length)
			{
				Logger.LogError("表示出来る桁数を超過しています。  name : " + gameObject.name + " val : " + _value);
			}

			string strVal = string.Format("{0:D3}", (_value + ""));


			// 値をスプライトに当てはめる
			for (int i = 0; i < spriteRenderers.Length; i++)
			{
				// Same digit mapping and hiding rule as the UI2DSprite branch, applied to
				// SpriteRenderer.sprite.
				int digit = GetValue(strVal, i);
				spriteRenderers[i].sprite = digitSprites[digit];
				spriteRenderers[i].enabled = true;
			}

			// 上位の桁を表示しないようにする処理
			for (int j = 0; j < spriteRenderers.Length; j++)
			{
				int digit = GetValue(strVal, j);
				if (zeroType != ZERO_TYPE.TYPE_ZERO && j >= strVal.Length && digit == 0)
				{
					spriteRenderers[j].enabled = false;
				}
			}
		}
	}

	/// <summary>
	/// Example: for "345", _place 1 gives 345 % 100 = 45, then 45 / 10 = 4.
	/// </summary>
	private int GetValue(string _val, int _place)
	{
		int val = int.Parse(_val);
		int valCut = val % (int)Mathf.Pow(10.0f, (_place + 1));
		return valCut / (int)Mathf.Pow(10.0f, _place);
	}
}
