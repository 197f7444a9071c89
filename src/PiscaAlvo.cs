/*
 * Blinks an image by toggling it every 0.3 seconds; turning blinking off leaves it visible.
 */
using UnityEngine;
using UnityEngine.UI;

public class PiscaAlvo : MonoBehaviour {
	public Image btImage;

	public void enableBlink (bool a) {
		CancelInvoke ("pisca");
		this.btImage.enabled = true;
		if (a)
			InvokeRepeating ("pisca", 0f, 0.3f);
	}

	private void pisca () {
		this.btImage.enabled = !this.btImage.enabled;
	}
}
