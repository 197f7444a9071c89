/// <summary>
/// Uma figura do Champion 2 a uma bola de sair ("melada"): a pedra que falta, o numero dela, a
/// figura (id, indice na tabela) e quanto a cartela passaria a pagar com ela.
/// </summary>
public class MeladoCH2
{
    public int numero;

    public int creditos;

    public int id;

    public PedraCH2 pedraCls;
}
