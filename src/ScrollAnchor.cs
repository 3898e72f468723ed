using UnityEngine;

public class ScrollAnchor : MonoBehaviour {
	UIPanel	panel;

	public Transform target;
	public float centerYRate = 0.8f;

	bool updateFlag;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		// Sizes the panel once, on the first frame, so the target's position is read after layout
		// has settled.
		if (updateFlag) {
			return;
		}
		updateFlag = true;
		panel = GetComponent<UIPanel> ();
		float height = Mathf.Abs (target.localPosition.y - transform.localPosition.y);
		// The clipped height is the given share of the distance to the target, shifted down by
		// that amount plus 30.
		panel.SetRect (0, -height * centerYRate + 30, panel.GetWindowSize().x, height * centerYRate);
	}
}
