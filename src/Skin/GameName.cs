namespace Skin
{
    /// <summary>Skins dos jogos de slot; GameButtonCtl.slotName diz a de cada botao do menu.</summary>
    public enum GameName
    {
        Padrao = 0
    }
}
