using UnityEngine;

/// <summary>
/// Configuracao da maquina lida pelos jogos: se o quiosque abre na tela principal, o modo das
/// teclas de credito e se o Pix esta liberado pelo site. Uma so instancia, criada no primeiro
/// acesso.
/// </summary>
public class SystemConfig : ScriptableObject
{
    static SystemConfig instance;

    // volta para a tela principal depois de ociosa
    public bool KioskStart = true;
    // 0: tecla P credita; 1 e 2: teclas 1 a 7 creditam valores diferentes
    public int InterfaceMode;
    // Pix liberado pelo site (pix_habilitado) e se o site ja respondeu
    public bool pixEnabled;
    public bool pixChecked;

    public static SystemConfig Instance
    {
        get
        {
            if (instance == null)
            {
                instance = CreateInstance<SystemConfig>();
                instance.pixEnabled = PlayerPrefs.GetInt("pix_habilitado", 0) == 1;
            }
            return instance;
        }
    }
}
