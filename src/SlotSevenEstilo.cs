/*
 * Styles the 777 game's UI Text labels. AplicarOriginal loads four fonts from Resources, then for
 * each label finds the Transform by its own name and its parent's name in a flat list through
 * Achar, and passes it to Texto. Texto sets font, size, colour, alignment, overflow, rect size,
 * position and scale, then swaps the label's Shadow and Outline components for the requested ones
 * through AplicarEfeitos. A missing label or missing Text component adds zero to the count, so the
 * returned number shows how many labels were actually styled.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Estilo dos textos do 777: fonte, cor, geometria e contorno de cada label.
///
/// As fontes vivem em Resources/SlotSevenFonts/.
/// </summary>
public static class SlotSevenEstilo
{
    /// <summary>
    /// Folder under a Resources directory; Resources.Load takes the path with forward slashes and
    /// without the file extension.
    /// </summary>
    private const string Dir = "SlotSevenFonts/";

    private static Font CarregarFonte(string nome)
    {
        Font f = Resources.Load<Font>(Dir + nome);
        // A missing font only logs a warning and returns null; Texto then keeps whatever font the
        // label already has.
        if (f == null)
            Debug.LogWarning("[SlotSeven] fonte '" + nome + "' nao encontrada em Resources/" + Dir);
        return f;
    }

    /// <summary>
    /// Aplica fonte/estilo/cor/contorno em cada label do 777, dentro dos
    /// paineis onde ele vive. Retorna quantos foram tocados.
    /// </summary>
    public static int AplicarOriginal(IList<Transform> all)
    {
        // An empty list is not a special case: every Achar returns null, and the method returns 0.
        if (all == null) return 0;

        Font seguiBlS = CarregarFonte("SEGUIBL");
        Font arial    = CarregarFonte("MyArial");
        Font arialBlk = CarregarFonte("arialblack");
        Font impact   = CarregarFonte("impact");

        Color brancoCor = Color.white;
        Color preto     = new Color(0f, 0f, 0f, 1f);
        Color pretoMeio = new Color(0f, 0f, 0f, 0.5f);

        // Rect sizes shared by several labels: boxWide for the footer and card captions, boxMed
        // for numbers and the message.
        Vector2 boxMed  = new Vector2(160f, 30f);
        Vector2 boxWide = new Vector2(206f, 30f);

        // brancoBold is an Outline in half-transparent black, and branco is a plain Shadow in
        // solid black; both are offset 1 right and 1 down.
        Efeito brancoBold = new Efeito(true,  pretoMeio, new Vector2(1f, -1f));
        Efeito branco     = new Efeito(false, preto,     new Vector2(1f, -1f));

        // Running count of styled labels; each Texto call adds 1 on success or 0 when the label or
        // its Text is missing.
        int n = 0;

        // ----- RODAPE: Credits/Bet/Price/Pay -------------------------------
        n += Texto(Achar(all, "credits", "Labels"), seguiBlS, 44, FontStyle.Bold, brancoCor, TextAnchor.UpperCenter, HorizontalWrapMode.Overflow, 1f, boxMed, new Vector2(-699.6f, 524.5f), 0.55f, 1f, brancoBold);
        // The name comparison in Achar is case-sensitive, so "price" under Labels and "Price"
        // under Display are different objects.
        n += Texto(Achar(all, "price",  "Labels"), seguiBlS, 44, FontStyle.Bold, brancoCor, TextAnchor.UpperCenter, HorizontalWrapMode.Wrap, 0.59f, boxWide, new Vector2(-347.4f, 537.9f), 0.56f, 0.95f, brancoBold);
        n += Texto(Achar(all, "bet",    "Labels"), seguiBlS, 44, FontStyle.Bold, brancoCor, TextAnchor.UpperCenter, HorizontalWrapMode.Wrap, 0.59f, boxWide, new Vector2(-91.8f, 537.9f), 0.56f, 0.95f, brancoBold);
        n += Texto(Achar(all, "pay",    "Labels"), seguiBlS, 44, FontStyle.Bold, brancoCor, TextAnchor.UpperCenter, HorizontalWrapMode.Wrap, 0.69f, boxWide, new Vector2(127.6f, 522.2f), 0.56f, 1f, brancoBold);

        // Numeros do rodape: MyArial branco, sombra preta 1px
        n += Texto(Achar(all, "Credit", "Display"), arial, 50, FontStyle.Bold, brancoCor, TextAnchor.MiddleCenter, HorizontalWrapMode.Overflow, 1f, boxMed, new Vector2(-687f, 507.7f), 1f, 1.3f, branco);
        n += Texto(Achar(all, "Price",  "Display"), arial, 50, FontStyle.Bold, brancoCor, TextAnchor.MiddleCenter, HorizontalWrapMode.Overflow, 1f, boxMed, new Vector2(-396.7f, 507.7f), 1f, 1.3f, branco);
        n += Texto(Achar(all, "Bet",    "Display"), arial, 50, FontStyle.Bold, brancoCor, TextAnchor.MiddleCenter, HorizontalWrapMode.Overflow, 1f, boxMed, new Vector2(-152.1f, 507.7f), 1f, 1.3f, branco);
        n += Texto(Achar(all, "Paid",   "Display"), arial, 50, FontStyle.Bold, brancoCor, TextAnchor.MiddleCenter, HorizontalWrapMode.Overflow, 1f, boxMed, new Vector2(108.6f, 507.7f), 1f, 1.3f, branco);

        // Msg: SEGUIBL amarelo, sombra preta 1px
        n += Texto(Achar(all, "Msg", "Display"), seguiBlS, 37, FontStyle.Bold, new Color(0.98f, 1f, 0f), TextAnchor.MiddleCenter, HorizontalWrapMode.Overflow, 0.85f, boxMed, new Vector2(441f, -334.4f), 1f, 1.2f, branco);

        // ----- Jackpot -----------------------------------------------------
        n += Texto(Achar(all, "jackpot", "Labels"), arial, 67, FontStyle.Bold, new Color(0.91f, 0.81f, 0.08f), TextAnchor.UpperCenter, HorizontalWrapMode.Overflow, 0.69f, boxWide, new Vector2(592.7f, 529.2f), 0.87f, 1f, new Efeito(false, new Color(0.4f, 0.62f, 0.5f), new Vector2(-1f, 1f)), new Efeito(false, preto, new Vector2(2f, -2f)));
        // Unlike the other numbers, the jackpot value is right-aligned in its own 237x61 box.
        n += Texto(Achar(all, "jackpot", "Display"), arial, 72, FontStyle.Bold, new Color(1f, 0.79f, 0f), TextAnchor.MiddleRight, HorizontalWrapMode.Overflow, 1f, new Vector2(237f, 61f), new Vector2(492f, 416.9f), 1f, 1.45f, branco);

        // ----- CARTELA BINGO: Card + CardPrize -----------------------------
        n += Texto(Achar(all, "card",      "Labels"), arialBlk, 48, FontStyle.Bold, new Color(0.16f, 0.56f, 0.09f), TextAnchor.UpperCenter, HorizontalWrapMode.Overflow, 0.69f, boxWide, new Vector2(442.2f, 139f), 0.87f, 1f, new Efeito(true, pretoMeio, new Vector2(2.5f, 2.5f)));
        n += Texto(Achar(all, "cardPrize", "Labels"), arialBlk, 42, FontStyle.Bold, new Color(1f, 0f, 0f),       TextAnchor.UpperCenter, HorizontalWrapMode.Overflow, 0.69f, boxWide, new Vector2(346.2f, -188.5f), 0.72f, 0.95f, new Efeito(true, preto, new Vector2(2.5f, 2.5f)));
        n += Texto(Achar(all, "cardPrize", "Display"), arial,    48, FontStyle.Bold, new Color(1f, 0f, 0f),       TextAnchor.MiddleCenter, HorizontalWrapMode.Overflow, 1f, boxMed, new Vector2(491f, -200.9f), 1f, 1.3f, branco);

        // ----- 15 numeros da cartela: CardNum1..15, Impact preto ------------
        for (int i = 0; i < all.Count; i++)
        {
            Transform t = all[i];
            // Every child whose parent name starts with "CardNum" is styled, so all card number
            // texts are reached without listing them.
            if (t == null || t.parent == null || !t.parent.name.StartsWith("CardNum")) continue;
            if (t.GetComponent<Text>() == null) continue;
            // Zero position puts each number on its anchor; no effects are passed, so any existing
            // shadow or outline is removed and none is added.
            n += Texto(t, impact, 64, FontStyle.Normal, preto, TextAnchor.MiddleCenter, HorizontalWrapMode.Overflow, 1f, boxMed, Vector2.zero, 0.75f, 1f);
        }

        return n;
    }

    /// <summary>
    /// Acha o label dentro do slot pelo nome do GameObject; quando `pai` vem
    /// preenchido, exige que o pai tambem bata (o nome sozinho e ambiguo).
    /// </summary>
    private static Transform Achar(IList<Transform> all, string nome, string pai)
    {
        // Returns the first match in list order; later objects with the same name and parent are
        // never styled.
        for (int i = 0; i < all.Count; i++)
        {
            Transform t = all[i];
            if (t == null || t.name != nome) continue;
            // With no parent name, the first object with a matching name wins whatever its parent
            // is.
            if (pai == null) return t;
            if (t.parent != null && t.parent.name == pai) return t;
        }
        return null;
    }

    /// <summary>Aplica fonte + estilo + geometria + contorno em um label.</summary>
    private static int Texto(Transform t, Font fonte, int tamanho, FontStyle estilo, Color cor,
                             TextAnchor alinhamento, HorizontalWrapMode wrap,
                             float espacoEntreLinhas, Vector2 tamanhoLabel, Vector2 posicao,
                             float escalaX, float escalaY, params Efeito[] efeitos)
    {
        if (t == null) return 0;
        Text txt = t.GetComponent<Text>();
        if (txt == null) return 0;

        if (fonte != null) txt.font = fonte;
        txt.fontSize = tamanho;
        txt.fontStyle = estilo;
        // Best fit is turned off so that fontSize is used exactly as given.
        txt.resizeTextForBestFit = false;
        txt.color = cor;
        txt.alignment = alinhamento;
        txt.horizontalOverflow = wrap;
        // Vertical overflow is always on; only horizontal overflow varies per label.
        txt.verticalOverflow = VerticalWrapMode.Overflow;
        txt.lineSpacing = espacoEntreLinhas;

        RectTransform r = txt.rectTransform;
        r.sizeDelta = tamanhoLabel;
        r.anchoredPosition = posicao;
        // The scale is often non-uniform, for example 0.56 by 0.95, and squeezes the glyphs
        // narrower than the font size alone.
        r.localScale = new Vector3(escalaX, escalaY, 1f);

        AplicarEfeitos(txt.gameObject, efeitos);
        return 1;
    }

    /// <summary>Troca os Shadow/Outline existentes pelos efeitos pedidos.</summary>
    private static void AplicarEfeitos(GameObject obj, Efeito[] efeitos)
    {
        // Outline derives from Shadow, so this query also returns outlines, and both kinds are
        // cleared before new ones are added.
        Shadow[] atuais = obj.GetComponents<Shadow>();
        for (int i = 0; i < atuais.Length; i++)
        {
            DestruirComponente(atuais[i]);
        }

        // With a params call that passes no effects, the array is empty rather than null, and the
        // loop simply adds nothing.
        if (efeitos == null) return;
        for (int i = 0; i < efeitos.Length; i++)
        {
            // The Outline is cast to Shadow so both kinds are configured through the same effect
            // fields.
            Shadow s = efeitos[i].contorno ? (Shadow)obj.AddComponent<Outline>() : obj.AddComponent<Shadow>();
            s.effectColor = efeitos[i].cor;
            s.effectDistance = efeitos[i].dist;
            // With useGraphicAlpha on, the effect fades along with the text's alpha.
            s.useGraphicAlpha = true;
        }
    }

    private static void DestruirComponente(Component c)
    {
        if (c == null) return;
        // In play mode Destroy is deferred to the end of the frame, and Unity does not allow it in
        // edit mode, so DestroyImmediate is used there.
        if (Application.isPlaying) Object.Destroy(c);
        else Object.DestroyImmediate(c);   // pode rodar fora do play (editor)
    }

    /// <summary>
    /// Describes one effect to add: an Outline when contorno is true, otherwise a Shadow, with its
    /// colour and offset.
    /// </summary>
    private struct Efeito
    {
        public bool contorno;
        public Color cor;
        public Vector2 dist;

        public Efeito(bool contorno, Color cor, Vector2 dist)
        {
            this.contorno = contorno;
            this.cor = cor;
            this.dist = dist;
        }
    }
}
