namespace Copa2002H
{
    /// <summary>
    /// Liberacao de um pote pelo servidor ("destrava" 1..4 da base "hallo"): o nivel solto vai de 0
    /// (Mini) a 3 (Grand). Baixar tira a liberacao local depois que o jogo pagou o pote.
    /// </summary>
    public static class DestravaHM
    {
        public static int NivelSolto()
        {
            int destrava = new Database("hallo").GetDestrava();
            if (destrava >= 1 && destrava <= 4)
            {
                return destrava - 1;
            }
            return -1;
        }

        public static void Baixar(int nivel)
        {
            Database dbase = new Database("hallo");
            if (dbase.GetDestrava() == nivel + 1)
            {
                dbase.SetDestrava(0);
            }
        }
    }
}
