/*
 * Animates a bonus die. initDice resets it to startPos and plays the roll animation, ThrowDice
 * sets the result, and Update moves the die to endPos, then shows dados[num] and raises hitGround
 * once.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DiceBrinde : MonoBehaviour {
	public delegate void OnHitGround();
	public event OnHitGround hitGround;

	public float speed;
	public Transform startPos;
	public Transform endPos;
	public Sprite[] dados;
	public Animator dAnim;
	public Image dado;
	bool started = false;
	bool hit = false;
	int num;

	public void initDice () {
		StartCoroutine(IniciaDado());
	}

	IEnumerator IniciaDado () {
		yield return new WaitForSeconds(0.1f);
		started = false;
		hit = false;
		transform.position = startPos.position;
		dAnim.enabled = true;
		dAnim.Play("DiceAnim");
	}

	public void ThrowDice (int value) {
		num = value;
		started = true;
	}

	// Use this for initialization
	void Start () {
	}

	// Update is called once per frame
	void Update () {
		// MoveTowards lands exactly on endPos, so the equality test ends the movement.
		if (started && !hit) {
			if(transform.localPosition != endPos.localPosition)
				transform.localPosition = Vector2.MoveTowards(transform.localPosition, endPos.localPosition, Time.deltaTime * speed);
			else {
				if (!hit) {
					hit = true;
					dAnim.enabled = false;
					// The value passed to ThrowDice must be a valid index into dados.
					dado.sprite = dados[num];
					if(hitGround != null) hitGround();
				}
			}
		}
	}
}
