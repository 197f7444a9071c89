namespace Panico
{
    /// <summary>
    /// As contas do Panico sobre a base (as da slot, mais o orcamento dos premios forcados e dos bonus):
    /// PodePagarBonus diz se um premio em creditos cabe agora, PrecisaBonus se a maquina esta devendo premio.
    /// </summary>
    [System.Serializable]
    public class SlotDatabase : Jaltalor.SlotDatabase
    {
        /// <summary>Limite do rejogo na matematica antiga.</summary>
        private const float MaxRejogo = 70f;

        public SlotDatabase(Database dbase) : base(dbase)
        {
        }

        /// <summary>O premio (em creditos) cabe no que a maquina pode devolver agora?</summary>
        public bool PodePagarBonus(int valor)
        {
            int centavos = valor * FT_Database.MoedaDoJogo();
            if (Rtp.Ligado)
                return Rtp.PodePagar(centavos);
            return getPerce(centavos) <= PerceConf && GetRejogo(centavos) < MaxRejogo;
        }

        /// <summary>A maquina pagou menos que o configurado e precisa dar premio.</summary>
        public bool PrecisaBonus()
        {
            if (Rtp.Ligado)
                return Rtp.PrecisaPagar();
            return getPerce(0) < PerceConf;
        }
    }
}
