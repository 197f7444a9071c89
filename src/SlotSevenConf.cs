/// <summary>
/// Configuracao fixa do Sete da Sorte (5 colunas x 3 janelas, 20 linhas): frequencia dos icones,
/// tabelas de seguranca do cofre, desenho das linhas, tabela de premios das linhas e da cartela,
/// e o tempo de parada dos rolos por velocidade.
///
/// Icones: 0 = sete (5 numa linha = acumulado), 1..8 = figuras, 9 = cofre (bonus, nao paga em linha).
/// Nao depende do Unity: a engine le daqui.
/// </summary>
public static class SlotSevenConf
{
    // ------------------------------------------------------------------
    // Rolos
    // ------------------------------------------------------------------

    /// <summary>
    /// Peso de cada icone 0..9 no sorteio normal da grade. O cofre (9) tem peso 0: so entra
    /// pela tabela de seguranca, no maximo um por coluna.
    /// </summary>
    public static readonly int[] IconFrequence = new int[] { 4, 6, 8, 10, 12, 14, 16, 18, 20, 0 };

    public static int IconFrequenceSum()
    {
        int soma = 0;
        for (int i = 0; i < IconFrequence.Length; i++) soma += IconFrequence[i];
        return soma;
    }

    /// <summary>
    /// Tabelas de seguranca: peso de 0, 1, 2, 3, 4 e 5 colunas com o cofre. Quanto mais credito
    /// na maquina, mais dura a tabela (facil abaixo de 2001, media ate 50000, dura acima).
    /// </summary>
    public static readonly int[] SafeEasy = new int[] { 560, 260, 110, 45, 20, 5 };
    public static readonly int[] SafeMed  = new int[] { 620, 240, 90, 34, 13, 3 };
    public static readonly int[] SafeTuff = new int[] { 680, 220, 70, 22, 7, 1 };

    // ------------------------------------------------------------------
    // Linhas
    // ------------------------------------------------------------------

    /// <summary>
    /// Janela (0 topo, 1 meio, 2 base) de cada uma das 20 linhas em cada coluna. A linha 1 e a do
    /// meio, onde cinco setes dao o acumulado.
    /// </summary>
    public static readonly int[,] Line = new int[20, 5]
    {
        { 1, 1, 1, 1, 1 },   // 1
        { 0, 0, 0, 0, 0 },   // 2
        { 2, 2, 2, 2, 2 },   // 3
        { 0, 1, 2, 1, 0 },   // 4
        { 2, 1, 0, 1, 2 },   // 5
        { 0, 0, 1, 2, 2 },   // 6
        { 2, 2, 1, 0, 0 },   // 7
        { 1, 0, 0, 0, 1 },   // 8
        { 1, 2, 2, 2, 1 },   // 9
        { 0, 1, 1, 1, 0 },   // 10
        { 2, 1, 1, 1, 2 },   // 11
        { 1, 0, 1, 0, 1 },   // 12
        { 1, 2, 1, 2, 1 },   // 13
        { 0, 1, 0, 1, 0 },   // 14
        { 2, 1, 2, 1, 2 },   // 15
        { 1, 1, 0, 1, 1 },   // 16
        { 1, 1, 2, 1, 1 },   // 17
        { 0, 0, 2, 0, 0 },   // 18
        { 2, 2, 0, 2, 2 },   // 19
        { 0, 2, 2, 2, 0 },   // 20
    };

    /// <summary>
    /// Premio de 3, 4 e 5 icones iguais seguidos na linha, em creditos por credito apostado na
    /// linha. Menos de 3, ou o cofre, nao paga.
    /// </summary>
    static readonly int[,] Premios = new int[10, 3]
    {
        { 200, 800, 4000 },   // 0: sete
        { 100, 400, 2000 },   // 1
        {  80, 250, 1000 },   // 2
        {  60, 150,  600 },   // 3
        {  40, 100,  400 },   // 4
        {  30,  80,  300 },   // 5
        {  20,  60,  200 },   // 6
        {  15,  40,  150 },   // 7
        {  10,  30,  100 },   // 8
        {   0,   0,    0 },   // 9: cofre
    };

    public static int PremioDe(int icone, int quant)
    {
        if (icone < 0 || icone >= Premios.GetLength(0)) return 0;
        if (quant < 3 || quant > 5) return 0;
        return Premios[icone, quant - 3];
    }

    // ------------------------------------------------------------------
    // Cartela do bonus (15 casas: casa = linha*5 + coluna)
    // ------------------------------------------------------------------

    const int Linha1 = 0x001F;   // casas 0..4
    const int Linha2 = 0x03E0;   // casas 5..9
    const int Linha3 = 0x7C00;   // casas 10..14
    const int Lados = (1 << 0) | (1 << 5) | (1 << 10) | (1 << 4) | (1 << 9) | (1 << 14);

    /// <summary>
    /// Padroes da cartela, do maior para o menor (um padrao cujas casas ja foram pagas por um maior
    /// nao paga de novo): [mascara das casas, premio por credito apostado, categoria].
    /// Categorias: 1 linha, 2 duas linhas, 3 H, 4 contorno, 5 bingo (cartela cheia).
    /// Os indices 6..8 sao as linhas horizontais (desenhadas na altura da linha da cartela).
    /// </summary>
    public static readonly int[,] BingoPrize = new int[9, 3]
    {
        { Linha1 | Linha2 | Linha3, 1000, 5 },   // 0: bingo
        { Linha1 | Linha3 | Lados,   500, 4 },   // 1: contorno
        { Linha2 | Lados,            300, 3 },   // 2: H
        { Linha1 | Linha2,           200, 2 },   // 3: linhas 1 e 2
        { Linha1 | Linha3,           200, 2 },   // 4: linhas 1 e 3
        { Linha2 | Linha3,           200, 2 },   // 5: linhas 2 e 3
        { Linha1,                     50, 1 },   // 6: linha 1
        { Linha2,                     50, 1 },   // 7: linha 2
        { Linha3,                     50, 1 },   // 8: linha 3
    };

    // ------------------------------------------------------------------
    // Giro: em quantos quadros (0,05 s) cada rolo para, por velocidade 0 (lenta) a 9 (rapida)
    // ------------------------------------------------------------------

    /// <summary>Quadro em que o primeiro rolo para.</summary>
    public static readonly int[] StopStart = new int[] { 30, 27, 24, 21, 18, 15, 12, 10, 8, 6 };

    /// <summary>Quadros a mais de cada rolo sobre o anterior.</summary>
    public static readonly int[] StopInc = new int[] { 8, 8, 7, 7, 6, 5, 4, 4, 3, 2 };
}
