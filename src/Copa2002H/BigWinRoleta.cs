using UnityEngine;
using UnityEngine.UI;

namespace Copa2002H
{
    /// <summary>Tela de premio grande: a figura que a roleta parou e o premio em creditos.</summary>
    public class BigWinRoleta : MonoBehaviour
    {
        public Image imgSimbolo;
        public Text txtPremio;

        public void showBigWin(Sprite simbolo, string premio)
        {
            imgSimbolo.sprite = simbolo;
            txtPremio.text = premio;
            gameObject.SetActive(true);
        }
    }
}
