/*
 * Sets the Animator's "state" integer every frame from i_state, and for state 3 alternates the
 * sprite and child Text colors every half second instead. Any other state restores a white sprite,
 * stops the blinking and stores the new state. sync restarts a running blink at phase zero.
 */
using UnityEngine;
using UnityEngine.UI;

public class ctlSilver : MonoBehaviour
{
    public Animator anim;
    public int i_state;

    private SpriteRenderer sr;
    private Text txt;

    private bool pisca;
    private bool vm;

    public void setState(int a)
    {
        // State 3 leaves i_state unchanged, so the animation keeps its previous state while the
        // colors blink.
        if (a != 3)
        {
            sr.color = Color.white;
            i_state = a;
            CancelInvoke("blink");
            pisca = false;
        }
        else
        {
            pisca = true;
            InvokeRepeating("blink", 0.0f, 0.5f);
        }        
    }

    public void sync()
    {
        if(pisca==true)
        {
            CancelInvoke("blink");
            InvokeRepeating("blink", 0.0f, 0.5f);
        }
    }

    void blink()
    {
        if(pisca==true)
        {
            // vm flips on each call, switching between a white sprite with black text and a gold
            // sprite with white text.
            if (vm==false)
            {
                vm = true;
                sr.color = Color.white;
                txt.color = Color.black;
            }
            else
            {
                sr.color = new Color32(220, 171, 61, 255);
                txt.color = Color.white;
                vm = false;
            }
        }
    }

    // Use this for initialization
    void Start()
    {
        anim = GetComponent<Animator>();
        sr = GetComponent<SpriteRenderer>();
        txt = GetComponentInChildren<Text>();
    }

    // Update is called once per frame
    void Update()
    {
        anim.SetInteger("state", i_state);        
    }
}
