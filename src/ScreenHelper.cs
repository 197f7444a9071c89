using UnityEngine;

/// <summary>
/// Resolucao da tela: aplica a resolucao pedida por uma cena e avisa o editor da resolucao de
/// referencia do layout.
/// </summary>
public static class ScreenHelper
{
    // resolucao de referencia avisada ao editor
    public static int larguraEditor;
    public static int alturaEditor;

    /// <summary>Resolucao em tela cheia.</summary>
    public static void SetResolution(int largura, int altura)
    {
        Apply(largura, altura, true);
    }

    public static void Apply(int largura, int altura, bool telaCheia)
    {
        Screen.SetResolution(largura, altura, telaCheia);
    }

    /// <summary>Guarda a resolucao de referencia do layout (so tem efeito no editor).</summary>
    public static void NotifyEditor(int largura, int altura)
    {
        larguraEditor = largura;
        alturaEditor = altura;
    }
}
