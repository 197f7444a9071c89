/// <summary>
/// Sorteio do Turbo90: globo de 90 bolas, 33 no sorteio principal; as ate 3 bolas extras saem da
/// mesma ordem, da bola 34 em diante. O acumulado so sai com bingo ate a bola 30 (da 31 em diante
/// o TurboScript desliga o acumulado das cartelas), entao o bingo forcado cabe nas 30 primeiras.
/// </summary>
public class Turbo90RaffleManager : RaffleManager
{
    protected override int TotalBolas
    {
        get { return 90; }
    }

    protected override int BolasSorteio
    {
        get { return 33; }
    }

    protected override int BolasAcumulado
    {
        get { return 30; }
    }
}
