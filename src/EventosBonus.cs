/*
 * Holds static bonus state: an in-bonus flag, the bet, the winnings, the volume and an
 * end-of-bonus event.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class EventosBonus : MonoBehaviour {

	public delegate void OnEndBonus(int a);
	public static event OnEndBonus EndBonus;

	public static bool inBonus = false;
    public static float Aposta;
	public static float BonusGanho;
	public static float volume = 1;
}
