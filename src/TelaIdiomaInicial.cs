/*
 * Builds a first-use language picker at runtime: Mostrar creates a canvas object, attaches this
 * component, stores the follow-up action and builds a title and one button per name. A click calls
 * Escolher, which sets the language, removes the screen and then runs the stored action, if there
 * is one.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Tela de escolha do idioma no primeiro uso: um botao por idioma; a escolha fica salva (Idioma) e
/// a tela segue para a acao pedida.
/// </summary>
public class TelaIdiomaInicial : MonoBehaviour
{
    /// <summary>
    /// The position of each name is the id its button sends to Idioma.SetLanguage, so the order
    /// decides which language each button picks.
    /// </summary>
    static readonly string[] nomes = { "Português", "English", "Español" };

    Action depois;

    public static void Mostrar(Action depois)
    {
        GameObject go = new GameObject("TelaIdiomaInicial");
        // Sort order 900 draws this canvas over canvases with a lower order.
        go.AddComponent<Canvas>().sortingOrder = 900;
        TelaIdiomaInicial tela = go.AddComponent<TelaIdiomaInicial>();
        tela.depois = depois;
        tela.CriarUi();
    }

    void CriarUi()
    {
        Font arial = Resources.GetBuiltinResource<Font>("Arial.ttf");

        GameObject tituloGO = new GameObject("titulo");
        tituloGO.transform.SetParent(transform, false);
        Text titulo = tituloGO.AddComponent<Text>();
        titulo.font = arial; titulo.fontSize = 44; titulo.alignment = TextAnchor.MiddleCenter;
        titulo.text = Idioma.Get("ChooseLanguage");

        for (int i = 0; i < nomes.Length; i++)
        {
            // A fresh copy per pass makes each listener keep its own index instead of the final
            // loop value, 3.
            int id = i;
            GameObject btnGO = new GameObject("btn_" + nomes[i]);
            btnGO.transform.SetParent(transform, false);
            btnGO.AddComponent<Image>();
            btnGO.AddComponent<Button>().onClick.AddListener(() => Escolher(id));

            GameObject txtGO = new GameObject("txt");
            txtGO.transform.SetParent(btnGO.transform, false);
            Text txt = txtGO.AddComponent<Text>();
            txt.font = arial; txt.fontSize = 40; txt.alignment = TextAnchor.MiddleCenter;
            txt.text = nomes[i];
        }
    }

    /// <summary>Idioma escolhido (Idioma.PT, EN ou ES).</summary>
    public void Escolher(int id)
    {
        Idioma.SetLanguage(id);
        // Destroy takes effect at the end of the frame, so the follow-up action below still runs.
        Destroy(gameObject);
        if (depois != null)
        {
            depois();
        }
    }
}
