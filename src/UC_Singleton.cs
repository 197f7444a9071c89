using System;
using UnityEngine;

/// <summary>
/// Singleton de componente: Instance acha o que esta na cena ou cria um (que sobrevive as trocas de cena).
/// T pode ser abstrato: entao a instancia nova e do mesmo tipo concreto da ultima que existiu.
/// </summary>
public abstract class UC_Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T instance;
    private static Type tipo = typeof(T);

    public static T Instance
    {
        get
        {
            if (!instance)
            {
                instance = FindObjectOfType<T>();
            }
            if (!instance && !tipo.IsAbstract)
            {
                GameObject go = new GameObject(typeof(T).Name);
                DontDestroyOnLoad(go);
                instance = (T)go.AddComponent(tipo);
            }
            if (instance)
            {
                tipo = instance.GetType();
            }
            return instance;
        }
    }

    /// <summary>Destroi a instancia atual na hora, para que a proxima leitura de Instance crie outra.</summary>
    public static void DestroyInstance()
    {
        if (instance)
        {
            tipo = instance.GetType();
            DestroyImmediate(instance.gameObject);
        }
        instance = null;
    }
}
