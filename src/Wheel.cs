/*
 * While spinRunning is true, each physics tick turns the transform 0.3 degrees around the negative
 * Z axis. Spin only starts the ball and can be overridden.
 */
using UnityEngine;

public class Wheel : MonoBehaviour
{
    public static float lastBet = 0;
    protected byte[] m_bufferBytes;
    public BallManager ball;
    public GameObject[] resultCheckerObject;

    protected bool spinRunning = true;

    private readonly Vector3 rotation = Vector3.back;
    public readonly float speed = 0.3f;

    private void FixedUpdate()
    {
        if (spinRunning)
        {
            transform.Rotate(rotation * speed);
        }
    }

    public virtual void Spin()
    {
        ball.StartSpin();
    }
}
