using UnityEngine;

/// <summary>
/// Uma cartela do SilverBall: as regras, a tabela premios (4, 100 e 1000, a mesma do SilverBall), o acumulado
/// e a bola extra sao os da cartela do NineBalls (cartelaNine). Alem disso cada numero e uma casa (ctlSilver)
/// que mostra o estado pelo Animator: 0 livre, 1 marcada, 2 numa linha completa, 3 pisca (o numero que falta
/// numa linha).
/// </summary>
public class CartelaSilver : cartelaNine
{
    public ctlSilver[] casas = new ctlSilver[15];

    int[] estado = new int[15];

    /// <summary>Poe as casas que piscam no mesmo passo (depois das ultimas bolas).</summary>
    public void sync()
    {
        for (int i = 0; i < casas.Length; i++)
        {
            if (casas[i] != null && estado[i] == 3) casas[i].sync();
        }
    }

    // cada casa: 2 na linha completa, 1 marcada, 3 a que falta numa linha, 0 livre
    protected override void mostraCasas()
    {
        for (int l = 0; l < 3; l++)
        {
            int falta = faltam(l);
            for (int c = 0; c < 5; c++)
            {
                int i = l * 5 + c;
                if (falta == 0) mudaCasa(i, 2);
                else if (marcado[i]) mudaCasa(i, 1);
                else mudaCasa(i, falta == 1 ? 3 : 0);
            }
        }
    }

    void mudaCasa(int i, int novo)
    {
        if (estado[i] == novo) return;
        estado[i] = novo;
        if (i < casas.Length && casas[i] != null) casas[i].setState(novo);
    }
}
