/*
 * Asset holding server settings: an address, two server strings and a roulette flag.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Server Configs")]
public class ServerConfigs : ScriptableObject
{
    [SerializeField]
    public string address;
    [SerializeField]
    public string kServer,rServer;
    public bool isRoulette;

    public string Address { get => address; set => address = value; }
}
