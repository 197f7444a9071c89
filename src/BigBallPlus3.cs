using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A bola grande do Plus 3: mostra a ultima bola e, nas extras canceladas, o aviso de extra
/// desligada. No suspense (filar) a bola roda em passos ate disparar; cada toque adianta um
/// passo, e sem toque ela anda sozinha a cada segundo.
/// </summary>
public class BigBallPlus3 : MonoBehaviour
{
    const int Passos = 3;

    public Text txtNum;
    public GameObject extraOff;

    public bool Filando;

    public event Action dispara;

    int passo;

    public void SetBall(int n)
    {
        if (txtNum != null) {
            txtNum.text = n.ToString();
        }
    }

    public void showExtraOff(bool a)
    {
        if (extraOff != null) {
            extraOff.SetActive(a);
        }
    }

    public void beginSuspense()
    {
        Filando = true;
        passo = 0;
        StartCoroutine(Suspense());
    }

    public void doStep()
    {
        if (!Filando) {
            return;
        }
        passo++;
        if (passo >= Passos) {
            Filando = false;
            if (dispara != null) {
                dispara();
            }
        }
    }

    IEnumerator Suspense()
    {
        while (Filando) {
            yield return new WaitForSeconds(1f);
            doStep();
        }
    }
}
