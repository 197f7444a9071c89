/// <summary>
/// Junta o valor local de um acumulado com o valor que o servidor mandou.
/// O servidor conhece o valor enviado por ultimo (snapshot); o que o acumulado local cresceu
/// depois desse envio ainda nao chegou la e e somado ao valor do servidor.
/// </summary>
public static class AcumuladoMerge
{
    /// <param name="local">valor local do acumulado</param>
    /// <param name="servidor">valor recebido do servidor</param>
    /// <param name="enviado">ultimo valor enviado ao servidor (NaN quando ainda nao houve envio)</param>
    public static double Resolver(double local, double servidor, double enviado)
    {
        if (double.IsNaN(enviado) || double.IsNaN(servidor)) return local;
        double crescimento = local - enviado;
        // o acumulado local foi pago e voltou ao inicial depois do envio: vale o local
        if (crescimento < 0) return local;
        return servidor + crescimento;
    }
}
