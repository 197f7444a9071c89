namespace Jaltalor
{
    /// <summary>
    /// Curva de aceleracao das partes do giro do rolo (entrada, giro principal, saida).
    /// </summary>
    public enum EaseAnim
    {
        EaseLinear,
        EaseInSine,
        EaseOutSine,
        EaseInOutSine,
        EaseInBack,
        EaseOutBack,
        EaseOutBounce
    }
}
