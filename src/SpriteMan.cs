/*
 * Caches sprites loaded from Resources and serves them by name, searching the cache first and
 * otherwise loading either a single sprite at path plus name or a whole atlas.
 */
using UnityEngine;
using System.Collections.Generic;

/***
 * スプライト管理
 */
public class SpriteMan : Singleton<SpriteMan> 
{
	List<Sprite> spriteList = new List<Sprite>();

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

	public Sprite GetSprite(string _path,string _name, bool _atlas_flg = false){

		// The cache is searched with the name alone, so a cached sprite is returned whatever path
		// is passed.
		Sprite sprite = CommonN.SerchSpriteByName(spriteList.ToArray(),_name);
		
		if(sprite == null){
			if(!_atlas_flg){
				// A failed load is not cached, and null is returned.
				sprite = Resources.Load<Sprite>(_path + _name);
				if(sprite != null) spriteList.Add(sprite);
			}else{
				// Atlas mode adds every sprite under _path to the cache, even when none has the
				// requested name, and then searches only that batch.
				Sprite[] atlasSprites = Resources.LoadAll<Sprite>(_path);
				spriteList.AddRange(atlasSprites);
				sprite = CommonN.SerchSpriteByName(atlasSprites,_name);
			}	
		}

		return sprite;
	}

}
