/*
 * Gives static access to the scene's Databases component, found lazily with FindObjectOfType and
 * cached. Player returns null when none exists, and TorveRo needs one to be present.
 */
namespace TorveRo {
    using UnityEngine;
    using UnityEngine.UI;

    public class Databases: MonoBehaviour {

        private static Databases instance = null;

        [SerializeField] private PlayerDatabase player;
        [SerializeField] private Database torveRo;

        private static Databases Instance {
            get {
                // Unity's bool check treats a destroyed component as false, so a destroyed cached
                // instance causes a new search.
                if (!instance) {
                    instance = FindObjectOfType<Databases>();
                }
                return instance;
            }
        }

        public static PlayerDatabase Player {
            get {
                return Instance ? Instance.player : null;
            }
        }

        public static Database TorveRo {
            get {
                return Instance.torveRo;
            }
        }
    }
}
