/*
 * Picks a count from 0 to maxBall using a row of toggles. setCompra steps the selection, and
 * OnEnable shows only the first maxBall+1 toggles and checks the current one. Confirming reports
 * the index of the first checked toggle through onSet, cancelling reports -1, and both hide the
 * picker.
 */
using UnityEngine;
using UnityEngine.UI;

public class AutoSet : MonoBehaviour
{

    public delegate void OnSetAuto(int a);
    public event OnSetAuto onSet;

    public int maxBall;

    public Toggle[] tQnt;

    int i;

    public void setCompra()
    {
        // Wraps around; with maxBall 3, repeated calls give 1, 2, 3, 0.
        if (i < maxBall)
        {
            i++;
        }
        else
        {
            i = 0;
        }
        for (int a = 0; a < tQnt.Length; a++)
        {
            tQnt[a].isOn = false;
            if (a == i)
            {
                tQnt[a].isOn = true;
            }
        }

    }

    void OnEnable()
    {

        for (int a = 0; a < tQnt.Length; a++)
        {
            tQnt[a].isOn = false;
            if (a == i)
            {
                tQnt[a].isOn = true;
            }

            if (a < (maxBall + 1))
            {
                tQnt[a].gameObject.SetActive(true);
            }
            else
            {
                tQnt[a].gameObject.SetActive(false);
            }
        }
        // Requires tQnt to hold more than i entries.
        tQnt[i].isOn = true;
    }

    public void btConfirma()
    {
        // Counts the toggles before the first checked one; if none is checked, the result equals
        // tQnt.Length.
        i = 0;

        foreach (Toggle a in tQnt)
        {
            if (a.isOn == true)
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
