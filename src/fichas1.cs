using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Fichas de um pano da roleta: quantas fichas de cada cor foram postas em cada botao na rodada.
/// </summary>
public class fichas1 : MonoBehaviour
{
    // codigo do botao -> quantidade de fichas postas, por cor
    Dictionary<int, int[]> fichas = new Dictionary<int, int[]>();

    public void addFicha(int skin, int code)
    {
        int[] cores;
        if (!fichas.TryGetValue(code, out cores))
        {
            cores = new int[6];
            fichas[code] = cores;
        }
        cores[Mathf.Clamp(skin, 0, cores.Length - 1)]++;
    }
}
