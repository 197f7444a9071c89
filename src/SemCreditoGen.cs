using UnityEngine;

/// <summary>
/// Aviso de "sem credito" dos jogos de bingo: so o objeto do aviso na cena, que o jogo guarda.
/// </summary>
public class SemCreditoGen : MonoBehaviour
{
}
