/*
 * Drives a blinking line: from two seconds after start, every 0.3 seconds, it toggles the text's
 * visibility in white while varcolorHot.piscalinha is true, otherwise shows it steady in yellow.
 */
using UnityEngine;
using UnityEngine.UI;
public class HostPiscaLinha : MonoBehaviour
{
    public Text flashingText;
    public bool ativo = false;



    public void blink()
    {
        if (varcolorHot.piscalinha == true)
        {
            flashingText.color = Color.white;
            ativo = !ativo;

            flashingText.gameObject.SetActive(ativo);
        }
        else
        {
            flashingText.color = Color.yellow;
            flashingText.gameObject.SetActive(true);
        }


    }

    void Start()
    {
        InvokeRepeating("blink", 2f, 0.3f);
    }
}
