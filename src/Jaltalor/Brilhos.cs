using UnityEngine;

namespace Jaltalor {
	public class Brilhos : MonoBehaviour {
        public SpriteRenderer BrilhoBtnPlay;
        public Sprite BrilhoNormal;
        public Sprite BrilhoAuto;

        /// <summary>
        /// true shows the auto-play glow, false the normal glow.
        /// </summary>
        public void OnToggleAuto(bool value) {
            BrilhoBtnPlay.sprite = value ? BrilhoAuto : BrilhoNormal;
        }

		// Use this for initialization
		void Start () {
			
		}
		
		// Update is called once per frame
		void Update () {
			
		}
	}
}
