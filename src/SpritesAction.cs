/*
 * Shows counts or per-slot choices on UI2DSprite slots gathered from spritesRoot's children. Awake
 * sorts the slots by the number CommonN.GetIntFromString reads from each name, so slot order
 * follows names rather than hierarchy order. The change methods mark the first N slots with
 * sprites[0] and the rest with sprites[1], or toggle visibility when those sprites are missing.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[Serializable]
[AddComponentMenu("MyScript/sprite/SpritesAction")]
public class SpritesAction : MonoBehaviour
{
	[SerializeField]
	private Transform   spritesRoot;
	
	private List<UI2DSprite> stockSprites = new List<UI2DSprite>();
	
	[SerializeField]
	private Sprite[] sprites = new Sprite[2]; //0が選ばれた時、1が選ばれていない時

	private void Awake()
	{
		if (spritesRoot == null)
		{
			// Falls back to this object's own children when no root is assigned.
			spritesRoot = transform;
		}

		for (int i = 0; i < spritesRoot.childCount; i++)
		{
			stockSprites.Add(spritesRoot.GetChild(i).GetComponent<UI2DSprite>());
		}

		if (stockSprites.Count >= 2)
		{
			stockSprites.Sort (
			delegate(UI2DSprite a, UI2DSprite b) {
					return CommonN.GetIntFromString( a.name) - CommonN.GetIntFromString( b.name);
				});
		}
	}

	public void SetSprites(Sprite[] _sp)
	{
		sprites = _sp;
	}

	public void ChangeSprite(int _sprite_number)
	{
		// Only logs; the loop is bounded by the slot count, so any excess is ignored.
		if (stockSprites.Count < _sprite_number)
			Logger.LogError(gameObject.name + "  ストック数がスプライトの数より多いです" + _sprite_number);
		for (int i = 0; i < stockSprites.Count; i++) {
			// With _sprite_number 3 and five slots, slots 0 to 2 take sprites[0] and slots 3 to 4
			// take sprites[1]; a null sprite switches the slot on or off instead.
			if (_sprite_number > i) {
				if(sprites[0] == null)
					stockSprites [i].enabled = true;
				else
					stockSprites [i].sprite2D = sprites [0];
			} else {
				if(sprites[1] == null)
					stockSprites [i].enabled = false;
				else
					stockSprites [i].sprite2D = sprites [1];
			}
		}
	}
	
	public void ChangeSprites(int _stock)
	{
		if (stockSprites.Count < _stock)
			Logger.LogError(gameObject.name + " stockSprites.Count : "+ stockSprites.Count + "  ストック数がスプライトの数より多いです" + _stock);
		for (int i = 0; i < stockSprites.Count; i++) {
			if (_stock > i) {
				// With one sprite or none, visibility alone shows the count; otherwise every slot
				// stays on and only the sprite differs.
				if(sprites.Length <= 1)
					stockSprites [i].enabled = true;
				else{
					stockSprites [i].enabled = true;
					stockSprites [i].sprite2D = sprites [0];
				}
			} else {
				if(sprites.Length <= 1)
					stockSprites [i].enabled = false;
				else{
					stockSprites [i].enabled = true;
					stockSprites [i].sprite2D = sprites [1];
				}
			}
		}
	}

	public void ChangeSprites(int[] _spriteNums , bool setDim = false)
	{
		for (int i = 0; i < stockSprites.Count; i++)
		{
			// _spriteNums needs an entry for each slot, each a valid index into sprites; setDim
			// also resizes the slot to the sprite's texture rect.
			stockSprites[i].sprite2D = sprites[_spriteNums[i]];		
			if (setDim)
			{
				stockSprites[i].SetDimensions((int)sprites[_spriteNums[i]].textureRect.width,(int)sprites[_spriteNums[i]].textureRect.height);
			}
		}
	}
}
