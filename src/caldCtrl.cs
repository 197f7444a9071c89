/*
 * Drives a cauldron Animator through its "state" integer and plays the sound found on caldCam.
 * When the animation started by play has run through, it stops the sound and starts
 * scriptCaldeira.onCaldFinish as a coroutine. In abobora mode it uses states 2 for idle and 3 for
 * fire; otherwise it uses state 1.
 */
using UnityEngine;

public class caldCtrl : MonoBehaviour
{
    public AudioSource snd;
    public Animator animator;
    public bool abobora;
    public bool outros;
    public scriptCaldeira caldeira;

    void Start()
    {
        abobora = variaveis.isAbobora;
        animator = GetComponent<Animator>();
        // Looks up caldCam by name; that object must carry both scriptCaldeira and the
        // AudioSource.
        caldeira = GameObject.Find("caldCam").GetComponent<scriptCaldeira>();
        snd = GameObject.Find("caldCam").GetComponent<AudioSource>();

        if (abobora)
        {
            //standbyHot - standbyDance
            animator.SetInteger("state", 2);
            animator.speed = 0.75f;
        }
    }

    void onFinish()
    {
        snd.Stop();
    
        StartCoroutine(caldeira.onCaldFinish( ));
    }

    public void play(){
        snd.Play();

        if( !abobora )
        {
            // When variaveis.isOutros is set, only the sound plays and state is not set to 1, so
            // the state-1 finish check in Update is not triggered by this call.
            if( !(variaveis.isOutros) ) animator.SetInteger("state", 1);
        }
        else
        {
            //fire_start
            animator.SetInteger("state", 3);
        }


    }
    // Update is called once per frame
    void Update()
    {
        if( !abobora )
        {
            // normalizedTime above 1 means the current clip has played through once, and no
            // transition may be in progress; the state test limits this to the clip started by
            // play.
            if ( animator.GetCurrentAnimatorStateInfo(0).normalizedTime > 1.0f && !animator.IsInTransition(0) &&animator.GetInteger("state") == 1) 
                onFinish();
        }
        else
        {
            if ( animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0f && !animator.IsInTransition(0)  && animator.GetInteger("state")==3)
                onFinish();
        }
    }
}
