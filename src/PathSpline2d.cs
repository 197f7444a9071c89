/*
 * Moves sprite1 along a five-point LTSpline built from the trans positions, looping progress from
 * 0 to 1. LeanTween moves sprite2 once along a fixed spline for 1.5 seconds, turning it to face
 * its path.
 */
using UnityEngine;

public class PathSpline2d : MonoBehaviour {
	public Transform[] trans;
	public Texture2D spriteTexture;
	
	private LTSpline spline; 
	private GameObject sprite1,sprite2;		
	private float time=0;
	
	// Use this for initialization
	void Start () {
		// trans needs at least five entries; only the first five are used.
		spline = new LTSpline( 
			new Vector3[]{ 
				trans[0].position, 
				trans[1].position, 
				trans[2].position, 
				trans[3].position, 
				trans[4].position
			} 
		);
		sprite1=GameObject.Find("sprite1");
		sprite2=GameObject.Find("sprite2");	

		sprite1.AddComponent<SpriteRenderer>();
		sprite1.GetComponent<SpriteRenderer>().sprite = Sprite.Create(spriteTexture, new Rect(0, 0, 100, 100), new Vector2(0.5f,0.5f) ,10);		

		sprite2.AddComponent<SpriteRenderer>();
		sprite2.GetComponent<SpriteRenderer>().sprite = Sprite.Create(spriteTexture, new Rect(0, 0, 100, 100), new Vector2(0,0) ,10);
		
		LTDescr d=LeanTween.moveSpline( sprite2, new Vector3[]{ Vector3.zero, Vector3.zero, new Vector3(1,1,1),  new Vector3(2,1,1),  new Vector3(2,1,1)} , 1.5f ).setOrientToPath2d( true );
		d.setUseEstimatedTime(true);
		
	}
	
	// Update is called once per frame
	void Update () {
		spline.place2d(sprite1.transform,time);
		
		// Progress grows 0.1 per second, so one pass takes about ten seconds before wrapping to 0.
		time+=Time.deltaTime*0.1f;
		if(time>1.0f){
			time=0.0f;
		}		
	}
	void OnDrawGizmos(){
		if(spline!=null)
			spline.gizmoDraw(-1f);
	}
}
