/// <summary>
/// Conta das bolas do Farao ainda em movimento no tubo: 0 com a mesa parada. O jogo a zera ao
/// limpar a mesa; 63 marca a primeira bola extra.
/// </summary>
public static class conta
{
    public static int Conta;
}
