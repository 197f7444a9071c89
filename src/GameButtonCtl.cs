/*
 * Menu button for one game: Start wires the Unity button to LoadGame, which raises onClickGame
 * with index and then onLauncheGame with the button itself. While enabled it shows the thumbnail
 * for the current Idioma language and follows language changes, and setSelected recolours the
 * button image.
 */
using System;
using System.Collections.Generic;
using OPS.Obfuscator.Attribute;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

public class GameButtonCtl : MonoBehaviour
{
	public enum GameType
	{
		Slot = 0,
		Bingo = 1,
		Outros = 2,
		OutrosSlots = 3,
		Todos = 4
	}

	public delegate void OnClickGame(int index);

	public delegate void OnLauncheGame(GameButtonCtl button);

	public GameType gameType;

	public bool UseRouletteServer;

	public bool isGiraLuz;

	public int skinIndex;

	public Button btn;

	public string GameName;

	public string GameScene;

	public Skin.GameName slotName;

	public string AlternateDB = string.Empty;

	public int GameLines = 20;

	public int CredVal = 1;

	public Color corNormal = Color.white;

	public Color corSel = Color.red;

	public Image uiImage;

	// Imagem padrao.
	public Sprite GameImage;

	// Imagem para o idioma Ingles. Pode ficar vazio = usa GameImage.
	[Tooltip("Thumb em ingles. Vazio = usa GameImage.")]
	public Sprite GameImageEn;

	// Imagem para o idioma Espanhol. Pode ficar vazio = usa GameImage.
	[Tooltip("Thumb em espanhol. Vazio = usa GameImage.")]
	public Sprite GameImageEs;

	public bool GameEnabled = true;

	public bool ForceVal;

	public int GameID;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private OnClickGame clickGameHandler;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private OnLauncheGame launchGameHandler;

	/// <summary>
	/// Not serialized, so the value is not saved with the scene.
	/// </summary>
	[NonSerialized]
	public int gamePos;

	public int index;

	/// <summary>
	/// Add and remove retry Interlocked.CompareExchange until no other thread changed the handler
	/// in between, so concurrent subscriptions are not lost.
	/// </summary>
	public event OnClickGame onClickGame
	{
		add
		{
			OnClickGame onClickGame = clickGameHandler;
			OnClickGame onClickGame2;
			do
			{
				onClickGame2 = onClickGame;
				onClickGame = System.Threading.Interlocked.CompareExchange(ref clickGameHandler, (OnClickGame)Delegate.Combine(onClickGame2, value), onClickGame);
			}
			while ((object)onClickGame != onClickGame2);
		}
		remove
		{
			OnClickGame onClickGame = clickGameHandler;
			OnClickGame onClickGame2;
			do
			{
				onClickGame2 = onClickGame;
				onClickGame = System.Threading.Interlocked.CompareExchange(ref clickGameHandler, (OnClickGame)Delegate.Remove(onClickGame2, value), onClickGame);
			}
			while ((object)onClickGame != onClickGame2);
		}
	}

	public event OnLauncheGame onLauncheGame
	{
		add
		{
			OnLauncheGame onLauncheGame = launchGameHandler;
			OnLauncheGame onLauncheGame2;
			do
			{
				onLauncheGame2 = onLauncheGame;
				onLauncheGame = System.Threading.Interlocked.CompareExchange(ref launchGameHandler, (OnLauncheGame)Delegate.Combine(onLauncheGame2, value), onLauncheGame);
			}
			while ((object)onLauncheGame != onLauncheGame2);
		}
		remove
		{
			OnLauncheGame onLauncheGame = launchGameHandler;
			OnLauncheGame onLauncheGame2;
			do
			{
				onLauncheGame2 = onLauncheGame;
				onLauncheGame = System.Threading.Interlocked.CompareExchange(ref launchGameHandler, (OnLauncheGame)Delegate.Remove(onLauncheGame2, value), onLauncheGame);
			}
			while ((object)onLauncheGame != onLauncheGame2);
		}
	}

	public void setSelected(bool selected)
	{
		if (selected)
		{
			btn.image.color = corSel;
		}
		else
		{
			btn.image.color = corNormal;
		}
	}

	// Reaplica a thumb do idioma atual a cada ativacao e acompanha as
	// trocas de idioma enquanto o botao estiver ativo.
	private void OnEnable()
	{
		ApplyLanguageImage();
		Idioma.OnLanguageChanged += ApplyLanguageImage;
	}

	/// <summary>
	/// Unsubscribing stops the language event from updating an inactive button; OnEnable subscribes
	/// again.
	/// </summary>
	private void OnDisable()
	{
		Idioma.OnLanguageChanged -= ApplyLanguageImage;
	}

	/// <summary>
	/// LangID 1 picks GameImageEn and 2 picks GameImageEs when assigned; any other id or an empty
	/// slot falls back to GameImage, and without uiImage nothing changes.
	/// </summary>
	private void ApplyLanguageImage()
	{
		if (uiImage == null)
		{
			return;
		}
		Sprite sprite = GameImage;
		if (Idioma.LangID == 1 && GameImageEn != null)
		{
			sprite = GameImageEn;
		}
		else if (Idioma.LangID == 2 && GameImageEs != null)
		{
			sprite = GameImageEs;
		}
		uiImage.sprite = sprite;
	}

	private void Start()
	{
		btn.onClick.AddListener(LoadGame);
	}

	/// <summary>
	/// Only stores the flag; LoadGame here does not check it.
	/// </summary>
	public void EnableGame(bool enabled)
	{
		GameEnabled = enabled;
	}

	/// <summary>
	/// Click handlers run before launch handlers, and either event may have no subscribers.
	/// </summary>
	public void LoadGame()
	{
		if (clickGameHandler != null)
		{
			clickGameHandler(index);
		}
		if (launchGameHandler != null)
		{
			launchGameHandler(this);
		}
	}
}
