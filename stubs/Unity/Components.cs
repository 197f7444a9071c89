// Stand-in for Unity's built-in components as plain state holders: renderers, physics, Animator, AudioSource, Canvas.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component { public bool enabled = true; public Material material = new Material(); public Material sharedMaterial = new Material(); public int sortingOrder; public string sortingLayerName = "Default"; }
    public class MeshRenderer : Renderer { }
    public class SpriteRenderer : Renderer { public Sprite sprite; public Color color = Color.white; public bool flipX, flipY; }
    /// <summary>
    /// SetPosition has an empty body in this stub, so the positions are never stored, unlike
    /// Unity's LineRenderer, which keeps each one for drawing.
    /// </summary>
    public class LineRenderer : Renderer { public int positionCount; public void SetPosition(int i, Vector3 p) { } }
    public class MeshFilter : Component { public Mesh mesh; }
    public class Collider : Component { public bool enabled = true; public bool isTrigger; }
    public class BoxCollider : Collider { }
    public class Collider2D : Component { public bool enabled = true; }
    public class BoxCollider2D : Collider2D { }
    /// <summary>
    /// AddForce adds the force straight to velocity in this stub, ignoring mass and the physics
    /// step, unlike Unity's default force mode. This holds for both Rigidbody and Rigidbody2D.
    /// </summary>
    public class Rigidbody : Component { public Vector3 velocity; public bool isKinematic; public bool useGravity = true; public void AddForce(Vector3 f) { velocity += f; } }
    public class Rigidbody2D : Component { public Vector2 velocity; public bool isKinematic; public float gravityScale = 1f; public float mass = 1f; public RigidbodyConstraints2D constraints; public void AddForce(Vector2 f) { velocity += f; } }
    [Flags] public enum RigidbodyConstraints2D { None = 0, FreezePositionX = 1, FreezePositionY = 2, FreezeRotation = 4, FreezePosition = 3, FreezeAll = 7 }
    /// <summary>
    /// ScreenToWorldPoint and WorldToScreenPoint return the point unchanged in this stub, unlike
    /// Unity, which applies the camera's projection.
    /// </summary>
    public class Camera : Behaviour { public static Camera main { get { GameObject go = GameObject.FindGameObjectWithTag("MainCamera"); return go != null ? go.GetComponent<Camera>() : null; } } public Color backgroundColor; public bool orthographic; public float orthographicSize = 5f; public Vector3 ScreenToWorldPoint(Vector3 p) { return p; } public Vector3 WorldToScreenPoint(Vector3 p) { return p; } public int pixelWidth { get { return Screen.width; } } public int pixelHeight { get { return Screen.height; } } }
    public class Light : Behaviour { }
    public class ParticleSystem : Component
    {
        public bool isPlaying;
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        public void Clear() { }
    }

    public class Canvas : Behaviour
    {
        public RenderMode renderMode;
        public int sortingOrder;
        public bool overrideSorting;
        public Camera worldCamera;
        public float scaleFactor = 1f;
        public float planeDistance = 100f;
        public static void ForceUpdateCanvases() { }
    }

    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

    public class CanvasGroup : Component { public float alpha = 1f; public bool interactable = true; public bool blocksRaycasts = true; }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        public RuntimeAnimatorController runtimeAnimatorController;
        public float speed = 1f;
        public string lastPlayed;
        public void Play(string state) { lastPlayed = state; }
        public void Play(string state, int layer) { lastPlayed = state; }
        public void Play(string state, int layer, float time) { lastPlayed = state; }
        public void SetTrigger(string name) { parameters[name] = true; }
        public void ResetTrigger(string name) { parameters.Remove(name); }
        public void SetBool(string name, bool value) { parameters[name] = value; }
        public bool GetBool(string name) { return parameters.TryGetValue(name, out object v) && v is bool b && b; }
        public void SetInteger(string name, int value) { if (GetInteger(name) != value) estadoDesde = Time.time; parameters[name] = value; }
        // Each state's clip lasts one second of game time: normalizedTime counts from the last change of an integer parameter.
        float estadoDesde;
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) { return new AnimatorStateInfo { normalizedTime = (Time.time - estadoDesde) * speed }; }
        /// <summary>
        /// IsInTransition always gives false in this stub, whatever the layer.
        /// </summary>
        public bool IsInTransition(int layer) { return false; }
        public int GetInteger(string name) { return parameters.TryGetValue(name, out object v) && v is int i ? i : 0; }
        public void SetFloat(string name, float value) { parameters[name] = value; }
        public float GetFloat(string name) { return parameters.TryGetValue(name, out object v) && v is float f ? f : 0f; }
        public void Rebind() { parameters.Clear(); }
    }

    public struct AnimatorStateInfo { public float normalizedTime; }

    public class Animation : Behaviour
    {
        public AnimationClip clip;
        public bool isPlaying;
        public bool Play() { isPlaying = true; return true; }
        public bool Play(string name) { isPlaying = true; return true; }
        public void Stop() { isPlaying = false; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f, pitch = 1f;
        public bool loop, mute, playOnAwake = true;
        public bool isPlaying;
        public float time;
        public void Play() { isPlaying = true; }
        /// <summary>
        /// PlayDelayed ignores its delay here and starts at once, while PlayOneShot and
        /// PlayClipAtPoint do nothing at all, unlike Unity, which plays the clip.
        /// </summary>
        public void PlayDelayed(float delay) { isPlaying = true; }
        public void PlayOneShot(AudioClip c) { }
        public void PlayOneShot(AudioClip c, float volumeScale) { }
        public void Stop() { isPlaying = false; }
        public void Pause() { isPlaying = false; }
        public void UnPause() { isPlaying = true; }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
    }

    public class AudioListener : Behaviour { public static float volume = 1f; public static bool pause; }
}
