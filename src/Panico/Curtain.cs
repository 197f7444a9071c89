/*
 * Plays the curtain's open and close animations and reports each end through finishOpen and
 * finishClose, using fixed timers.
 */
using UnityEngine;
using System;
using DG.Tweening;
using UnityEngine.UI;

namespace Panico {
    public class Curtain : PopUpsController {
        public Action finishOpen;
        public Action finishClose;

        /// <summary>
        /// vl delays the open animation, and the finish callback fires vl + 1.4 seconds after the
        /// call; for example, vl 0.5 gives 1.9 seconds.
        /// </summary>
        public void OpenCurtain(float vl = 0f) {

            if(vl > 0f)
                Invoke("open", vl);
            else
                open();
            
            CancelInvoke("OnFinishOpen");
            Invoke("OnFinishOpen", vl + 1.4f);
        }

        void open() {
            gameObject.GetComponent<Animator>().Play("CurtainOpen");
        }

        public void CloseCurtain() {
            gameObject.GetComponent<Animator>().Play("CurtainClose");
            CancelInvoke("OnFinishClose");
            Invoke("OnFinishClose", 1.4f);
        }

        /// <summary>
        /// Cancels the pending timer so that a direct call is not followed by a timed one, runs the
        /// callback, then returns the animator to CurtainDefault.
        /// </summary>
        public void OnFinishOpen() {
            CancelInvoke("OnFinishOpen");
            if (finishOpen != null)
                finishOpen();

            gameObject.GetComponent<Animator>().Play("CurtainDefault");
        }

        public void OnFinishClose() {
            CancelInvoke("OnFinishClose");
            if (finishClose != null)
                finishClose();
        }

        // Use this for initialization
        void Start() {

        }

        // Update is called once per frame
        void Update() {

        }
    }
}
