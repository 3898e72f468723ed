/*
 * Generic base that gives each subclass type its own static Instance, found lazily with
 * FindObjectOfType and then cached.
 */
using UnityEngine;

public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T instance;

    static Singleton()
    {
    }

    public static T Instance
    {
        get
        {
            if (instance == null) {
                instance = (T)FindObjectOfType(typeof(T));
            }

            return instance;
        }
    }

    //継承先から呼び出すシングルトンインスタンスの初期化処理
    public void Awake()
    {
        //インスタンスがまだ設定されていない場合
        if (instance == null) {
            // Subclasses read Instance before calling this, which fills the cache, so for them
            // this branch is skipped.
            DontDestroyOnLoad(this.gameObject);
        }
    }
}
