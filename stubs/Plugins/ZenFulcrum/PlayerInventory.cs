// Stands in for the ZenFulcrum browser demo's PlayerInventory: the player's object in the demo scenes, which a
// trigger checks for.
using System.Collections.Generic;
using UnityEngine;

namespace ZenFulcrum.EmbeddedBrowser
{
    public class PlayerInventory : MonoBehaviour
    {
        public readonly List<string> items = new List<string>();

        public void AddItem(string item) { items.Add(item); }
        public bool HasItem(string item) { return items.Contains(item); }
    }
}
