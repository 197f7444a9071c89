/*
 * Instantiates corePrefab once and keeps it across scene loads. The static flag makes later
 * initializers skip this, and each initializer destroys itself.
 */
namespace TorveRo {
    using UnityEngine;

    public class CoreInitializer : MonoBehaviour
    {
        [SerializeField] private GameObject corePrefab;

        /// <summary>
        /// Static, so it survives scene loads.
        /// </summary>
        private static bool initialized = false;

        private void Awake()
        {
            if (initialized)
            {
                Destroy(gameObject);
                return;
            }

            var instance = Instantiate(corePrefab);
            DontDestroyOnLoad(instance);

            initialized = true;

            Destroy(gameObject);
        }
    }
}
