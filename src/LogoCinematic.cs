/*
 * Plays a logo intro. Start pushes the two objects out of place and tweens them back, and each
 * finished tween plays a synthesized sound built from two animation curves.
 */
using UnityEngine;


public class LogoCinematic : MonoBehaviour 
{
	#region Public properties
	public GameObject lean;	
	public GameObject tween;
	#endregion

	#region Private and protected methods
	void Awake() 
	{ }

	void playSound()
	{
		AnimationCurve volumeCurve = new AnimationCurve(
			new Keyframe(0f, 1.163155f, 0f, -1f),
			new Keyframe(0.3098361f, 0f, 0f, 0f),
			new Keyframe(0.5f, 0.003524712f, 0f, 0f));

		AnimationCurve frequencyCurve = new AnimationCurve(
			new Keyframe(0.000819672f, 0.007666667f, 0f, 0f),
			new Keyframe(0.01065573f, 0.002424242f, 0f, 0f),
			new Keyframe(0.02704918f, 0.007454545f, 0f, 0f),
			new Keyframe(0.03770492f, 0.002575758f, 0f, 0f),
			new Keyframe(0.052459f, 0.007090909f, 0f, 0f),
			new Keyframe(0.06885245f, 0.002939394f, 0f, 0f),
			new Keyframe(0.0819672f, 0.006727273f, 0f, 0f),
			new Keyframe(0.1040983f, 0.003181818f, 0f, 0f),
			new Keyframe(0.1188525f, 0.006212121f, 0f, 0f),
			new Keyframe(0.145082f, 0.004151515f, 0f, 0f),
			new Keyframe(0.1893443f, 0.005636364f, 0f, 0f));

		// The clip is rebuilt from the curves on every call rather than cached.
		AudioClip clip = LeanAudio.createAudio(volumeCurve, frequencyCurve,
			LeanAudio.options().setVibrato(new Vector3[] { new Vector3(0.1f, 0f, 0f) }).setFrequency(11025));

		LeanAudio.play(clip);
	}
	#endregion

	#region Public methods
	void Start () 
	{	
		// Offsetting first and then tweening back by the same 15 units ends the object where the
		// scene placed it; the same holds for the -30/+30 degree rotation and the 5.1 unit drop.
		tween.transform.localPosition += -Vector3.right * 15f;
		LeanTween.moveLocalX(tween, tween.transform.localPosition.x + 15f, 0.4f).setEase(LeanTweenType.linear).setDelay(0f).setOnComplete(playSound);
		
		tween.transform.RotateAround(tween.transform.position, Vector3.forward, -30f);
		LeanTween.rotateAround(tween, Vector3.forward, 30f, 0.4f).setEase(LeanTweenType.easeInQuad).setDelay(0.4f).setOnComplete(playSound);

		lean.transform.position += Vector3.up * 5.1f;
		// With the delays, the three sounds land at about 0.4, 0.8 and 1.2 seconds.
		LeanTween.moveY(lean, lean.transform.position.y - 5.1f, 0.6f).setEase(LeanTweenType.easeInQuad).setDelay(0.6f).setOnComplete(playSound);	
	}

	#endregion
}
