using UnityEngine;

namespace Skin
{
    /// <summary>
    /// Configuracao de uma skin de slot: o jogo, o prefixo dos arquivos dela (que numera tambem os
    /// sprites do botao automatico) e se ela e uma das skins de Halloween (fundos de 20/25/30 linhas).
    /// </summary>
    public class GameConfig
    {
        public GameName Name;
        public string filesPrefix = "1";
        public bool Halloween = true;

        public GameConfig(GameName name, string filesPrefix, bool halloween)
        {
            Name = name;
            this.filesPrefix = filesPrefix;
            Halloween = halloween;
        }

        /// <summary>A configuracao de cada jogo da lista GameName.</summary>
        public static GameConfig Para(GameName jogo)
        {
            switch (jogo)
            {
                default:
                    return new GameConfig(jogo, ((int)jogo + 1).ToString(), true);
            }
        }

        /// <summary>Sprite da variante da skin (por exemplo o fundo "telabot" de 20 ou 30 linhas).</summary>
        public Sprite CarregaVariante(int variante, string tipo)
        {
            return Resources.Load<Sprite>("Skins/" + filesPrefix + "/" + tipo + variante);
        }
    }
}
