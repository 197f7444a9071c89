using UnityEngine;

/// <summary>
/// Painel de estatisticas da roleta (arte da cena); o jogo so guarda a referencia.
/// </summary>
public class Estatisticas : MonoBehaviour
{
}
