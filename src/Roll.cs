using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Roll is a handle to a set of sprites organized as a roll, to create an animation effect.
/// It can be attached to a GameObject and should have a SpriteRenderer.
/// </summary>
public class Roll : MonoBehaviour
{
    /// <summary>
    /// This is the delay between frames in seconds, not a rate. 0.05 s gives 20 frames per second.
    /// </summary>
    private const float FPS = 0.05f;

    private SpriteRenderer spriteRenderer;
    private int currentTextureIndex;
    private Coroutine animationCoroutine;

    [SerializeField] private List<Sprite> sprites;
    
    public List<Sprite> Sprites {
		private get { return sprites; }
		set { sprites = value; }
    }

    private void Awake()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
        // The renderer stays hidden until StartAnimation.
        spriteRenderer.enabled = false;
    }

    public void StartAnimation()
    {
        spriteRenderer.enabled = true;
        // Starting at a random frame keeps several rolls from showing the same sprite. Sprites
        // must be non-empty.
        currentTextureIndex = UnityEngine.Random.Range(0, Sprites.Count);
        animationCoroutine = StartCoroutine(PlayRoll());
    }

    private IEnumerator PlayRoll()
    {
        while (true)
        {
            spriteRenderer.sprite = Sprites[currentTextureIndex];
            // The index wraps so the frames loop forever until StopAnimation.
            currentTextureIndex = (currentTextureIndex + 1) % Sprites.Count;
            yield return new WaitForSeconds(FPS);
        }
    }

    public void StopAnimation()
    {
        if (animationCoroutine == null)
        {
            Debug.LogWarning("Roll animation is not running");
            return;
        }

        // The coroutine handle is cleared so a repeated stop only logs a warning.
        StopCoroutine(animationCoroutine);
        animationCoroutine = null;

        spriteRenderer.enabled = false;
    }
}
