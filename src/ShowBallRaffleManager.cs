/// <summary>
/// Sorteio dos bingos de 4 cartelas de 15 numeros (Big Bingo, Show Ball, Bahiti): globo de 90
/// bolas, 30 no sorteio principal; as extras saem da mesma ordem, da bola 31 em diante.
/// </summary>
public class ShowBallRaffleManager : RaffleManager
{
    protected override int TotalBolas
    {
        get { return 90; }
    }

    protected override int BolasSorteio
    {
        get { return 30; }
    }
}
