using UnityEngine;

namespace Panico
{
    /// <summary>A tabela de premios e as regras do Panico, em paginas: NextHelp passa a pagina (tecla T).</summary>
    public class HelpPanico : PopUpsController
    {
        public GameObject[] paginas;
        private int atual;

        protected override void OnEnable()
        {
            base.OnEnable();
            atual = 0;
            Mostra();
        }

        public void NextHelp()
        {
            if (paginas == null || paginas.Length == 0) return;
            atual = (atual + 1) % paginas.Length;
            Mostra();
        }

        void Mostra()
        {
            if (paginas == null) return;
            for (int i = 0; i < paginas.Length; i++)
                if (paginas[i] != null) paginas[i].SetActive(i == atual);
        }
    }
}
