using System;

/// <summary>
/// Jogo com skin propria listado no menu (GameList.SkinedGames); a lista e so guardada pela cena.
/// </summary>
[Serializable]
public class Game
{
}
