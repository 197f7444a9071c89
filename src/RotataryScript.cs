using UnityEngine;

public class RotataryScript : MonoBehaviour {

    private float speed = 50.0f;
		// Use this for initialization
		void Start () {
		
		}
		
		// Update is called once per frame
		void Update (){


            // Scaled by deltaTime, so the speed is 50° per second regardless of frame rate.
            transform.Rotate(Vector3.up, speed * Time.deltaTime);
	}
}
