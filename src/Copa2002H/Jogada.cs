using System;

namespace Copa2002H
{
    /// <summary>
    /// Registro de uma jogada da roleta: credito antes, posicao de partida e de parada, moeda, os potes
    /// vistos pelo jogador, se foi giro gratis ou bonus e o credito final.
    /// </summary>
    [Serializable]
    public class Jogada
    {
        public int Credito;
        public int StartPos;
        public int StopPos;
        public int CoinIndex;
        public int Acum1;
        public int Acum2;
        public int Acum3;
        public int Acum4;
        public int CreditoFinal;
        public bool isFreePlay;
        // -1 = sem bonus; 0..3 = o bonus que a jogada abriu
        public int isBonus = -1;
    }
}
