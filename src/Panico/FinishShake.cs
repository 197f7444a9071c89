/*
 * Forwards each call to OnFinishShake to the onFinishShake callback when one is assigned.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace Panico {
    public class FinishShake : MonoBehaviour {

        public Action onFinishShake;

        public void OnFinishShake () {

            if(onFinishShake != null)
                onFinishShake ();
        }

        void Start () {

        }

        // Update is called once per frame
        void Update () {

        }
    }
}
