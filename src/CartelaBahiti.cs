/// <summary>
/// Uma cartela do Bahiti: as mesmas 15 casas, figuras, tabela de premios, acumulado e preco de
/// bola extra da cartela do Show Ball. A mais, avisa quando a bola que acabou de marcar deixou a
/// cartela a uma bola do bingo (MeladaBingo): o sorteio para e espera o jogador apertar Jogar.
/// </summary>
public class CartelaBahiti : CartelaSB
{
    // a ultima bola marcada deixou a cartela a uma bola do bingo
    public bool MeladaBingo;

    public override void check(int bola)
    {
        bool antes = filar();
        base.check(bola);
        MeladaBingo = !antes && filar();
    }

    public override void Reset()
    {
        base.Reset();
        MeladaBingo = false;
    }
}
