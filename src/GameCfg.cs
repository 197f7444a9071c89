using UnityEngine;

/// <summary>
/// Um jogo do cardapio da maquina, como veio de get_jogos_habilitados.php: o botao (prefab) do
/// jogo, se esta habilitado, a posicao pedida pelo site e o valor do credito.
/// </summary>
public class GameCfg
{
    // valor do credito do jogo (vrcredito); -1 mostra "M"
    public int credVal = 1;
    public bool isEnable;
    // posicao do jogo no cardapio do site (pos)
    public int gameRank;
    // prefab do botao do jogo (GameList.Jogos)
    public GameObject jogo;
    // indice do jogo na lista do site e em GameList.Jogos
    public int id;
}
