/// <summary>
/// Sorteio do Pharaos (Farao): globo de 90 bolas, 33 no sorteio principal (30 rapidas, uma pausa
/// e mais 3); as extras saem da mesma ordem, da bola 34 ate a 42. As cartelas desligam o acumulado
/// depois da bola 30, entao o bingo forcado cabe nas 30 primeiras.
/// </summary>
public class PharaosRaffleManager : RaffleManager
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
