/*
 * Every frame, after animation has run, swaps each child sprite for the sprite of the same name in
 * the sheet at Resources/Games/ plus spriteSheetName, replacing whatever the animation set.
 */
using System;
using UnityEngine;

public class ReSkinAnimation : MonoBehaviour
{
    public string spriteSheetName;
	
	void LateUpdate ()
	{
        var sprites = Resources.LoadAll<Sprite>(
            "Games/" + spriteSheetName
        );

        SpriteRenderer[] spriteRenderers = GetComponentsInChildren<SpriteRenderer>();
        for(int sr = 0; sr < spriteRenderers.Length; sr++) {
            SpriteRenderer spriteRenderer = spriteRenderers[sr];
            string name = spriteRenderer.sprite.name;
            Sprite match = Array.Find(sprites, a => a.name == name);
            // A sprite with no same-named match in the sheet keeps its current sprite.
            if (match) spriteRenderer.sprite = match;
        }
	}
}
