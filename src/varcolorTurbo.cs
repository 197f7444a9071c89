/*
 * Four static bool flags, shared globally without an instance.
 */
using UnityEngine;

public class varcolorTurbo : MonoBehaviour 
{  
	public static bool piscabingo;
	public static bool piscadupla;
	public static bool piscalinha;
	public static bool piscacanto;
}
