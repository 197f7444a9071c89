/// <summary>
/// Conta das bolas do NineBalls ainda em movimento no tubo: 0 com a mesa parada. O jogo so comeca
/// uma rodada com ela em 0 e a zera ao limpar a mesa; 63 marca a primeira bola extra.
/// </summary>
public static class contanine
{
    public static int conta;
}
