/*
 * Shows a level number and a gauge whose width is the given percent of its sprite's texture width.
 */
using UnityEngine;

public class HeaderParam : MonoBehaviour
{
	//記録されているステータスを表示するためのもの
	DigitsAction digitsAction;
	UI2DSprite gauge;
	Vector3 workVec = new Vector3(0,0,0);

	void Awake() {
		digitsAction = GetComponentInChildren<DigitsAction>();
		gauge = transform.FindChild("Gauge").GetComponent<UI2DSprite>();
	}

	public void ChangeParam( int exp, int lv=0 ) {
		if (digitsAction != null) {
			digitsAction.ChangeDigits( lv );
		}

		// exp is a percent: 45 on a texture 200 wide gives 90.
		int w = Mathf.FloorToInt(gauge.sprite2D.textureRect.width * exp / 100.0f );
		gauge.SetDimensions( w, Mathf.RoundToInt(gauge.sprite2D.textureRect.height));
	}

}
