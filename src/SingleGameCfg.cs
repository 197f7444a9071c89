/// <summary>
/// Maquina com um so jogo habilitado: o menu abre o jogo direto e os jogos nao voltam ao menu.
/// </summary>
public static class SingleGameCfg
{
    public static bool isSingleGame;
}
