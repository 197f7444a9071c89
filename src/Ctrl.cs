using UnityEngine;

public class Ctrl : MonoBehaviour {
    public Animator anim;
	public int i_state;
	
	public void setState(int a)
	{
		i_state = a;
	}

    // Use this for initialization
    void Start () {
        anim = GetComponent<Animator>();
    }

	// Update is called once per frame
	void Update () {
        // Pushed every frame, so setState takes effect on the next Update.
        anim.SetInteger("state", i_state);
    }
}
