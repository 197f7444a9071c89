/// <summary>
/// Sorteio do NineBalls (e do SilverBall): globo de 90 bolas, 33 no sorteio principal; as extras
/// saem da mesma ordem, da bola 34 em diante. O acumulado so sai com bingo ate a bola 30 (da 31
/// em diante as cartelas o desligam), entao o bingo forcado cabe nas 30 primeiras.
/// </summary>
public class NineBallsRaffleManager : RaffleManager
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
