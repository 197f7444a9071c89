using System;
using System.Collections.Generic;

namespace Jaltalor
{
    /// <summary>
    /// Roda varias animacoes ao mesmo tempo; cada uma recebe a acao que avisa o seu fim, e a acao
    /// final roda quando todas terminaram.
    /// </summary>
    public class ParallelTween
    {
        private List<Action<Action>> tweens = new List<Action<Action>>();

        public void Add(Action<Action> tween)
        {
            tweens.Add(tween);
        }

        public void Start(Action completeCallBack)
        {
            int faltam = tweens.Count;
            if (faltam == 0)
            {
                if (completeCallBack != null) completeCallBack();
                return;
            }
            foreach (Action<Action> t in tweens.ToArray())
            {
                t(() =>
                {
                    faltam--;
                    if (faltam == 0 && completeCallBack != null)
                        completeCallBack();
                });
            }
        }
    }
}
