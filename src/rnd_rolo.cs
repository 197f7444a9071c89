/*
 * Starts the Animator at a random speed from 1 to 29 for 0.1 s, then sets it back to 1. This
 * repeats after every re-enable through needFix, so copies begin at different points of the
 * animation.
 */
using UnityEngine;
using System.Collections;

public class rnd_rolo : MonoBehaviour
{
    public Animator ani;
    public bool needFix;

    // Use this for initialization
    void Start()
    {
        StartCoroutine(Initialize());
    }

    IEnumerator Initialize()
    {
        ani = GetComponent<Animator>();
        ani.speed = Random.Range(1, 30);
        yield return new WaitForSeconds(0.1f);
        ani.speed = 1;
        needFix = false;
    }
    
    void OnDisable() {
        needFix = true;
    }
    
    void Update() {
        if(needFix)
            StartCoroutine(Initialize());
    }
}
