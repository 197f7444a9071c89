using UnityEngine;

// Coloque este script em um objeto da cena (ou no Canvas) para ele
// mostrar o destaque do idioma atual.
//
// Preencha 'destaqueIdioma' com um marcador de seleção por idioma
// (ex.: um anel/glow ao redor da bandeira), na ordem PT, EN, ES.
// Só o marcador do idioma atual fica ativo.
public class SeletorIdioma : MonoBehaviour
{
	[Header("Opcional: marcadores de destaque (1 por idioma, ordem PT, EN, ES)")]
	[Tooltip("Ex.: um glow/moldura atrás de cada bandeira. Só o do idioma atual fica ativo.")]
	public GameObject[] destaqueIdioma;

	/// <summary>
	/// Refreshes once on enable, then follows language changes. OnDisable unsubscribes, so a
	/// disabled selector gets no events.
	/// </summary>
	private void OnEnable()
	{
		AtualizarTela();
		Idioma.OnLanguageChanged += AtualizarTela;
	}

	private void OnDisable()
	{
		Idioma.OnLanguageChanged -= AtualizarTela;
	}

	/// <summary>
	/// Only the marker whose index equals LangID is active. Null entries are skipped, and a LangID
	/// beyond the array leaves all markers off.
	/// </summary>
	private void AtualizarTela()
	{
		if (destaqueIdioma == null) return;

		int atual = Idioma.LangID;
		for (int i = 0; i < destaqueIdioma.Length; i++)
		{
			if (destaqueIdioma[i] != null)
				destaqueIdioma[i].SetActive(i == atual);
		}
	}

	// Métodos para ligar nos botões (OnClick) das bandeiras no Inspector.
	public void SelecionarPT() { Idioma.SetLanguage(0); }
	public void SelecionarEN() { Idioma.SetLanguage(1); }
	public void SelecionarES() { Idioma.SetLanguage(2); }

	// Alternativa: um botão único que recebe o índice (0=PT, 1=EN, 2=ES)
	// preenchido pelo Inspector no OnClick ("Dynamic int").
	public void Selecionar(int indice) { Idioma.SetLanguage(indice); }
}
