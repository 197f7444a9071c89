using UnityEngine;

/// <summary>
/// Lista com rolagem da roleta (historico, quentes, frios): cria um item a partir do modelo, o mais novo primeiro.
/// </summary>
public class AddBetItem : MonoBehaviour
{
    public Transform conteudo;

    public GameObject addItem(GameObject modelo)
    {
        Transform pai = conteudo != null ? conteudo : transform;
        GameObject item = Instantiate(modelo, pai);
        item.transform.SetAsFirstSibling();
        return item;
    }
}
