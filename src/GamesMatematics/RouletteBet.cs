using System;

namespace GamesMatematics
{
    /// <summary>
    /// Uma aposta da roleta: o tipo, o codigo do botao no pano (numero), as fichas (coins), o valor em centavos
    /// (betValue), o limite de fichas do tipo e o indice do valor da moeda (betIndex). Guardada como texto
    /// "tipo;valor;numero;fichas;itemID;limite;indice" para refazer a rodada interrompida.
    /// </summary>
    public class RouletteBet
    {
        public enum validBet
        {
            numeroNormal,
            dividido,
            canto,
            primeiraDuzia,
            segundaDuzia,
            terceiraDuzia,
            coluna1,
            coluna2,
            coluna3,
            pares,
            impares,
            menores,
            maiores,
            vermelhos,
            pretos
        }

        public string itemID = string.Empty;
        public int numero;
        public validBet betType = validBet.numeroNormal;
        public int CoinLimit;
        public int coins;
        public int betValue;
        public int betIndex;
        public chip ficha;

        /// <summary>O tipo a partir do nome gravado por betToString (numero normal se nao reconhecer).</summary>
        public validBet betTypeFromStr(string tipo)
        {
            validBet v;
            if (Enum.TryParse(tipo, out v))
            {
                return v;
            }
            return validBet.numeroNormal;
        }

        public string betToString()
        {
            return betType + ";" + betValue + ";" + numero + ";" + coins + ";" + itemID + ";" + CoinLimit + ";" + betIndex;
        }
    }
}
