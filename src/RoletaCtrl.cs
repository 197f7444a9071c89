using UnityEngine;

public class RoletaCtrl : MonoBehaviour
{
	public Animator animator;
	public GameObject roleta;
	// Use this for initialization
	void Start ()
	{
		// Always overwrites the inspector value with this object.
		roleta = this.gameObject;

	}

	// Update is called once per frame
	void Update ()
	{
	
	}
}
