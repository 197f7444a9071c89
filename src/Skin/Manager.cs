namespace Skin
{
    /// <summary>
    /// Skin do slot escolhido no menu: o menu grava o jogo e o numero de linhas antes de abrir a
    /// cena do slot, que os le ao comecar.
    /// </summary>
    public class Manager
    {
        static Manager instance;

        public static Manager Instance
        {
            get
            {
                if (instance == null) instance = new Manager();
                return instance;
            }
        }

        public int GameLines = 20;
        public GameName CurrentGame;

        /// <summary>Configuracao da skin do jogo atual.</summary>
        public GameConfig CurrentGameConfig
        {
            get { return GameConfig.Para(CurrentGame); }
        }

        public static bool EhHalloween(GameName jogo)
        {
            return GameConfig.Para(jogo).Halloween;
        }
    }
}
