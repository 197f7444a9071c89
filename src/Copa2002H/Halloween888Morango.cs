namespace Copa2002H
{
    /// <summary>Bonus do morango (a variante da garrafa 1 com useMorango): cinco morangos na tela; as regras sao as de BonusGames.</summary>
    public class Halloween888Morango : BonusGames
    {
        public Halloween888Morango()
        {
            premios = new int[] { 15, 25, 40, 60, 120 };
        }

        protected override string nome { get { return "morango"; } }
    }
}
