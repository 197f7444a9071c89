/*
 * Works like AutoSet but with a fixed range of 0 to 11, and it never hides any toggle. Confirming
 * sends the index of the first checked toggle, and cancelling sends -1.
 */
using UnityEngine;
using UnityEngine.UI;

public class AutoSetBahiti : MonoBehaviour
{
    public delegate void OnSetAuto(int bets);
    public event OnSetAuto onSet;

    public Toggle[] tQnt;

    int i;

    public void setCompra()
    {
        // Wraps from 11 back to 0, giving twelve positions.
        if (i < 11)
            i++;
        else
            i = 0;

        for (int y = 0; y < tQnt.Length; y++)
        {
            tQnt[y].isOn = false;
            if (y == i)
                tQnt[y].isOn = true;
        }
    }

    void OnEnable()
    {
        for (int y = 0; y < tQnt.Length; y++)
        {
            tQnt[y].isOn = false;
            if (y == i)
                tQnt[y].isOn = true;
        }
        tQnt[i].isOn = true;
    }

    public void btConfirma()
    {

        // If no toggle is checked, onSet receives tQnt.Length.
        i = 0;

        foreach (Toggle t in tQnt)
        {
            if (t.isOn == true)
                break;
            i++;
        }

        if (onSet != null)
        {
            onSet(i);
        }


        gameObject.SetActive(false);
    }

    public void btCancela()
    {
        if (onSet != null)
        {
            onSet(-1);
        }
        gameObject.SetActive(false);
    }
}
