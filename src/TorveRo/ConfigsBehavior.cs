/*
 * Closes this panel by deactivating its GameObject when exitButton is clicked; exitButton must be
 * assigned before Awake.
 */
namespace TorveRo {
    using UnityEngine;
    using UnityEngine.UI;

    public class ConfigsBehavior : MonoBehaviour
    {
        [Header("References")]
        [SerializeField] protected Button exitButton;

        private void Awake()
        {
            exitButton.onClick.AddListener(() =>
            {
                gameObject.SetActive(false);
            });
        }
    }
}
