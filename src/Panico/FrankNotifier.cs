/*
 * Relays two notifications: OnEndThrow invokes endThrow and OnEndPrepare invokes endPrepare, and
 * nothing happens when the matching handler is unset.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Panico {
    public class FrankNotifier : MonoBehaviour {
        public UnityEngine.Events.UnityAction endThrow;
        public UnityEngine.Events.UnityAction endPrepare;

        public void OnEndThrow() {

            if(endThrow != null)
                endThrow();
        }

        public void OnEndPrepare () {
            
            if(endPrepare != null)
                endPrepare();
        }

        // Use this for initialization
        void Start () {

        }

        // Update is called once per frame
        void Update () {

        }
    }
}
