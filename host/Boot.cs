using UnityEngine;

/// <summary>
/// What Unity does with the first scene: it creates the scene's objects that hold the project's
/// persistent components. Scene content itself is not written.
/// </summary>
public static class Boot
{
	/// <summary>Frames run before going on to the main screen.</summary>
	public const int FirstSceneFrames = 5;

	public static void FirstScene()
	{
		// TimeMan keeps itself through the object it shares with SaveDataN.
		Add<SaveDataN>("SaveDataN").gameObject.AddComponent<TimeMan>();
		Add<GameDataManagerN>("GameDataManagerN");
		Add<SoundMan>("SoundMan");
		Add<SpriteMan>("SpriteMan");
		Add<DialogN>("DialogN");
		Add<SeenSelectSysN>("SeenSelectSysN");

		var fade = new GameObject("FadeMan");
		var sprite = new GameObject("fadeSprite");
		sprite.AddComponent<UI2DSprite>();
		sprite.transform.parent = fade.transform;
		var camera = new GameObject("FadeCamera");
		camera.AddComponent<Camera>();
		camera.transform.parent = fade.transform;
		fade.AddComponent<FadeMan>();

		Add<Tutrial2N>("Tutrial2N");
		Add<UnibillSys>("UnibillSys");
		Add<CommunicationN>("CommunicationN");
		Add<UtilityRanking>("UtilityRanking");
		Add<AdImobileBanner>("AdImobileBanner");
		Add<AdImobileInterstitial>("IMobileInterStitial");
		Add<Cover>("Cover");
	}

	/// <summary>The first scene, its frames, then on to the main screen as the code does.</summary>
	public static void Start()
	{
		FirstScene();
		Engine.Step(FirstSceneFrames);
		Singleton<FadeMan>.Instance.LoadLevel("GameMain");
	}

	static T Add<T>(string name) where T : Component
	{
		return new GameObject(name).AddComponent<T>();
	}
}
