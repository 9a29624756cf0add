/*
 * Draws a "+value" label in GUI space that drifts upward for 0.75 s, then eases to the
 * controller's zen text position. Once within 8 units, it adds its value to the printed coins and
 * destroys itself.
 */
using UnityEngine;
using System.Collections;

// "+value" text that rises from a treasure and flies to the zen counter, which then counts it
[System.Serializable]
public class DigCoinText : MonoBehaviour
{
	private int value;
	private Vector2 position;
	private DigController controller;

	public virtual void Setup(int val, Vector3 screenPos, DigController ctrl)
	{
		value = val;
		controller = ctrl;
		// Screen y counts from the bottom and GUI y from the top, so y is flipped and shifted by
		// the letterbox difference before unscaling; with height 600, y 100 and no letterbox, 500
		// is unscaled.
		position = new Vector2(StaticController.Unscale(screenPos.x), StaticController.Unscale(StaticController.ScreenHeight() - screenPos.y + StaticController.LetterBoxHeightDiff()));
		StartCoroutine(MoveToZen());
	}

	public virtual IEnumerator MoveToZen()
	{
		// Rise a little first
		Vector2 top = position - new Vector2(0, 64);
		float t = 0;
		while (t < 0.75f)
		{
			t += Time.deltaTime;
			position = Vector2.Lerp(position, top, Time.deltaTime * 5);
			yield return null;
		}

		Vector2 zenPos = controller.GetZenTextPosition();
		while (Vector2.Distance(position, zenPos) > 8)
		{
			position = Vector2.Lerp(position, zenPos, Time.deltaTime * 6);
			yield return null;
		}

		controller.AddPrintedCoins(value);
		Destroy(gameObject);
	}

	public virtual void OnGUI()
	{
		if (controller == null)
			return;

		GUI.matrix = StaticController.instance.GetGUIMatrix();
		GUI.Label(new Rect(position.x - 96, position.y - 32, 192, 64), "+" + value.ToString(), StaticController.instance.customSkin.GetStyle("mediumZenTextLabel"));
	}
}
