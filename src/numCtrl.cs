using UnityEngine;

public class numCtrl : MonoBehaviour
{
    public Animator animator;
    public int state = 0;
    public bool bonus = false;

    /// <summary>
    /// When b is true, a is ignored and state becomes 255.
    /// </summary>
    public void setValor(int a, bool b)
    {
        state = a;
        if (b)
        {
            state = 255;
        }
    }
    public void setVisible(bool a)
    {
        
    }
    // Start is called before the first frame update
    void Start()
    {
        animator=GetComponent<Animator>();
        state=0;
    }

    // Update is called once per frame
    void Update()
    {
        // Zero is never sent, so the animator keeps its last nonzero state; while bonus is set,
        // nothing is sent.
        if(!bonus && state != 0)
        {
            animator.SetInteger("state",state);
        }
    }
}
