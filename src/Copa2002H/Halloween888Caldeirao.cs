namespace Copa2002H
{
    /// <summary>Bonus do caldeirao (garrafa 1): cinco caldeiroes na tela; as regras sao as de BonusGames.</summary>
    public class Halloween888Caldeirao : BonusGames
    {
        public Halloween888Caldeirao()
        {
            premios = new int[] { 20, 30, 50, 80, 100 };
        }

        protected override string nome { get { return "caldeirao"; } }
    }
}
