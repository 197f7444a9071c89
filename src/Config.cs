using System.Security.Cryptography;
using System.Text;
using UnityEngine;

/// <summary>
/// Dados do login do cliente no servidor de jogadores (identificaCliente.php): o servidor, a versao,
/// o aparelho, o usuario, a senha e a senha final (SHA1 da senha com o sal) e o jogador logado.
/// </summary>
public static class Config
{
    public static string Server { get { return Configs.Instance.Server.Address; } }
    public static string AppVer = Application.version;
    public static string Pass_Salt = string.Empty;
    public static string DevID = string.Empty;
    public static string User = string.Empty;
    public static string Pass = string.Empty;
    public static string finalPass = string.Empty;
    public static string idJogador = string.Empty;
    public static bool logado;

    public static string SHA1(string texto)
    {
        using (SHA1 sha = System.Security.Cryptography.SHA1.Create())
        {
            byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(texto));
            StringBuilder sb = new StringBuilder();
            foreach (byte b in hash) sb.Append(b.ToString("x2"));
            return sb.ToString();
        }
    }

    /// <summary>Valor em centavos escrito como dinheiro, com os centavos (35000 -> "350,00").</summary>
    public static string toCurrency(int valor)
    {
        return toCurrency((float)valor);
    }

    public static string toCurrency(float valor)
    {
        return (valor / 100f).ToString("N2", System.Globalization.CultureInfo.CreateSpecificCulture("pt-BR"));
    }
}
