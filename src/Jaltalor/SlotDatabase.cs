using UnityEngine;

namespace Jaltalor
{
    /// <summary>
    /// As contas da slot sobre a base de dados (Database): o percentual pago sobre o apostado, o
    /// percentual configurado (dificuldade), o rejogo (premios sobre o credito que entrou) e o saldo.
    /// </summary>
    [System.Serializable]
    public class SlotDatabase
    {
        public Database dbase;
        /// <summary>Limite do rejogo: os premios nao passam deste percentual do credito que entrou.</summary>
        public float Rejogo = 100f;

        public SlotDatabase(Database dbase)
        {
            this.dbase = dbase;
        }

        /// <summary>Percentual de pagamento configurado.</summary>
        public float PerceConf
        {
            get { return dbase.dificul(); }
        }

        /// <summary>Percentual pago sobre o apostado se valor for pago agora.</summary>
        public float getPerce(int valor)
        {
            int apostado = dbase.GetApostado();
            if (apostado <= 0)
                return valor > 0 ? float.MaxValue : 0f;
            return (dbase.GetPremiado() + valor) * 100f / apostado;
        }

        /// <summary>Percentual dos premios sobre o credito que entrou se valor for pago agora.</summary>
        public float GetRejogo(int valor)
        {
            int entrada = PlayerPrefs.GetInt(dbase.nBase + "-entrada", 0);
            if (entrada <= 0)
                return valor > 0 ? float.MaxValue : 0f;
            return (dbase.GetPremiado() + valor) * 100f / entrada;
        }

        /// <summary>O que ainda cabe pagar para o percentual configurado.</summary>
        public int GetSaldo()
        {
            return (int)(dbase.GetApostado() * PerceConf / 100f) - dbase.GetPremiado();
        }

        public int getJackpot(int n)
        {
            return (int)dbase.GetAcumulado(n);
        }

        public void SetCreditos(int creditos)
        {
            dbase.SetCredito(creditos);
        }

        public void IncPremiado(int valor)
        {
            if (valor > 0)
                dbase.IncreasePremiado(valor);
        }

        public void IncApostado(int valor)
        {
            dbase.IncreaseApostado(valor);
        }

        public void InsertCredits(int valor, int tipo)
        {
            dbase.InsertCreditsFromExternal(valor, tipo);
        }
    }
}
