/*
 * Turns off every object in both serialized lists on Awake: the two flags are fixed false locals,
 * so every entry in tvmObjects and debugObjects ends up inactive.
 */
using System.Collections.Generic;
using UnityEngine;

public class VersionResolver : MonoBehaviour
{
    [SerializeField]
    private List<GameObject> tvmObjects;

    [SerializeField]
    private List<GameObject> debugObjects;

    private void Awake()
    {
        bool tvmActive = false;
        bool debugActive = false;

        foreach (GameObject go in tvmObjects)
        {
            go.SetActive(tvmActive);
        }

        foreach (GameObject go in debugObjects)
        {
            go.SetActive(debugActive);
        }
    }
}
