/*
 * Static flags and a multiplier that any script can read or write without an instance; the class
 * itself has no behaviour.
 */
using UnityEngine;

public class varcolorHot : MonoBehaviour
{
	public static bool piscabingo;
	public static bool piscadupla;
	public static bool piscalinha;
	public static bool piscacanto;
	public static bool pausa;
	public static bool pararpiao;
	public static bool parou;
	public static bool piscasuperlinha;
	public static int mult;
}
