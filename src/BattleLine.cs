using UnityEngine;

public class BattleLine : MonoBehaviour {

		public GameObject root;

		// Use this for initialization
		void Start () {

		}
		
		// Update is called once per frame
		void Update () {
	
		}
		
		/// <summary>
		/// Forwards laser segment hits to the parent laser, which holds the target side.
		/// </summary>
		void OnTriggerEnter2D(Collider2D coll)
		{
				root.GetComponent<BattleLineMain>().LineHit(coll);			

		}
}
