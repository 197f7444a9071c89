namespace TorveRo {

    /// <summary>
    /// Leituras do jogador, guardadas como as de uma base "player".
    /// </summary>
    [System.Serializable]
    public class PlayerDatabase : Database {

        public PlayerDatabase() : base("player") {
        }
    }
}
