/*
 * Wraps the fade Animator: FadeIn and FadeOut play its states, and OnEndIn and OnEndOut forward
 * the end of each fade to finishIn and finishOut when they are set.
 */
using UnityEngine;
using System;
using DG.Tweening;
using UnityEngine.UI;

namespace Panico {
    public class FadeScr : MonoBehaviour {
        public Animator Fade;

        public Action finishIn;
        public Action finishOut;

        public void OnEndOut () {
            if (finishOut != null)
                finishOut ();
        }

        public void OnEndIn () {
            if (finishIn != null)
                finishIn ();
        }

        public void FadeOut () {
            Fade.Play ("FadeOut");
        }

        public void FadeIn () {
            Fade.Play ("FadeIn");
        }

        // Use this for initialization
        void Start () {

        }

        // Update is called once per frame
        void Update () {

        }
    }
}
