/*
 * Keeps one persistent screen fader that animates a full-screen sprite's alpha with coroutines. It
 * either fades out over the current scene, or fades in, loads a scene and then fades out. The
 * coroutines only write fadeAlpha, and LateUpdate copies it into the sprite while isFading is set.
 * isFading also gates every public entry point, so a request made during a fade is dropped rather
 * than queued.
 */
using UnityEngine;
using System.Collections;




	public class FadeMan : Singleton<FadeMan>{
		
		/// <summary>
		/// Working colour whose alpha is overwritten from fadeAlpha before each assignment to the
		/// sprite.
		/// </summary>
		Color workColor = new Color(255 ,255 ,255 ,0f);
		float fadeAlpha;
		
		public bool isFading;
		/// <summary>
		/// True only for the single frame between the load call and the start of the fade-out.
		/// </summary>
		public bool isLoading;

		UI2DSprite fadeSprite;
		


		/// <summary>
		/// Extra copies are destroyed, so only the singleton instance keeps the fade sprite across
		/// scene loads.
		/// </summary>
		void Awake(){
			if (this != Singleton<FadeMan>.Instance){
				Destroy(gameObject);
				return;
			}
			DontDestroyOnLoad(gameObject);

			fadeSprite = GameObject.Find("fadeSprite").GetComponent<UI2DSprite>();
			fadeSprite.color=workColor;

		}
		
		void LateUpdate(){
			if (!isFading)
				return;

			workColor.a = fadeAlpha;
			fadeSprite.color=workColor;
		}
		
		public bool IsFading(){
			return isFading;
		}
		
		public void StartFade(float interval = 0.5f){
			Debug.Log("StartFade");
			if (!isFading){
				StartCoroutine(TransThis(interval));
			}
		}

		public void LoadLevel(string scene, float interval=0.5f){
			Debug.Log("LoadLevel");
			if (!isFading){
				StartCoroutine(TransScene(scene, interval));
			}
		}


		public void LoadLevelAdditive(string scene, float interval=0.5f){
			Debug.Log("LoadLevelAdditive");
			if (!isFading){
				StartCoroutine(TransSceneAdditive(scene, interval));
			}
		}
		
		IEnumerator TransScene(string scene, float interval){
			Debug.Log("TransScene");
			
			GameObject.Find("FadeCamera").GetComponent<Camera>().depth=99f;
			
			fadeSprite.enabled=true;
			
			isFading=true;
			
			
		    
			float time = 0;
			// Alpha follows elapsed/interval, so with interval 0.5 and time 0.25 it is 0.5. The
			// loop exits once time passes interval, which is why alpha is pinned to 1 afterwards.
			while(time <= interval){
				fadeAlpha = Mathf.Lerp(0f, 1f, time/interval);
				time += Time.deltaTime;
				yield return 0;
				
			}
			fadeAlpha = 1f;


			isLoading=true;
			Application.LoadLevel(scene);
            yield return 0;
            isLoading=false;
            

			time = 0;
            while(time <= interval){
                fadeAlpha = Mathf.Lerp(1f, 0f, time/interval);
                time += Time.deltaTime;
                yield return 0;
            }


			
			// Set directly because LateUpdate stops copying once isFading is cleared below.
			fadeSprite.color=new Color(255 ,255 ,255 ,fadeAlpha);
			fadeSprite.enabled=false;

			isFading=false;
			
		}
		
		IEnumerator TransThis(float interval){
			Debug.Log("TransThis");
			// Starts fully covered and only fades out, without loading anything or changing camera
			// depth.
			fadeAlpha = 1f;
			fadeSprite.enabled=true;
			

			isLoading=false;
			isFading=true;
			
			
			float time = 0;
			while(time <= interval){
				fadeAlpha = Mathf.Lerp(1f, 0f, time/interval);
				time += Time.deltaTime;
				yield return 0;
			}
			
			fadeSprite.color=new Color(255 ,255 ,255 ,fadeAlpha);
			
			fadeSprite.enabled=false;


			
			isFading=false;
			
		}


		
		
		
		IEnumerator TransSceneAdditive(string scene, float interval){
			Debug.Log("TransSceneAdditive");


		    Camera effectCam= transform.Find ("FadeCamera").GetComponent<Camera>();

			effectCam.depth=39f;
			

			fadeSprite.enabled=true;
			
			isFading=true;
			
			
			float time = 0;
			while(time <= interval){
				// timeScale is forced to 1 because Time.deltaTime scales with it; at 0 the timer
				// would never advance and the fade would not end.
				if(Time.timeScale!=1f){
					Time.timeScale=1f;
				}
				fadeAlpha = Mathf.Lerp(0f, 1f, time/interval);
				time += Time.deltaTime;
				yield return 0;
				
			}
			fadeAlpha = 1f;
			
			
			isLoading=true;
			Application.LoadLevelAdditive(scene);
			yield return 0;
			isLoading=false;
			
			
			time = 0;
			while(time <= interval){
				fadeAlpha = Mathf.Lerp(1f, 0f, time/interval);
				time += Time.deltaTime;
				yield return 0;
			}


			fadeSprite.color=new Color(255 ,255 ,255 ,fadeAlpha);
			fadeSprite.enabled=false;
			
			isFading=false;
			
		}

}
