using System;

namespace Jaltalor
{
    /// <summary>
    /// Titulo dos elementos de um array no Inspector: o valor do campo nomeado.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class ArrayElementTitle : Attribute
    {
        public string varname;

        public ArrayElementTitle(string elementTitleVar)
        {
            varname = elementTitleVar;
        }
    }
}
