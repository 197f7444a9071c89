/// <summary>
/// Estado da seta do botao de jogo automatico (parametro "state" do animador): parada ou girando
/// enquanto o automatico joga.
/// </summary>
public enum _arrowAnimStatus
{
    stop = 0,
    play = 1
}
