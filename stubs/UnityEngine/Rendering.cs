// Stand-in for the Unity engine's rendering, physics and animation: plain records of what the
// scripts set, since nothing is drawn or simulated here. Meshes really combine, and particle
// effects print when they play.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// These records mostly hold what the scripts set. Animator keeps triggers and parameters by
    /// name, and sounds and effects report through Engine.Print. UnityEvent calls a copy of its
    /// listener list, so a listener may add another while Invoke runs.
    /// </summary>
    public class Camera : Behaviour { public float fieldOfView = 60f; }

    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask m) { return m.value; }
        public static implicit operator LayerMask(int v) { return new LayerMask { value = v }; }
    }

    public class Light : Behaviour
    {
        public int cullingMask = -1;
        public Color color = Color.white;
    }

    public static class RenderSettings { public static float fogDensity; }

    public class Texture : Object
    {
        public int width, height;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        /// <summary>
        /// The body is empty, so no pixels are read and the texture stays as it was made. In Unity
        /// this copies pixels from the screen.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply() { }
    }

    public class Sprite : Object
    {
        public Texture2D texture;
        public Rect rect;
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture, rect = rect, name = "screenshot" }; }
    }

    public class Material : Object
    {
        public Color color = Color.white;
        public Texture mainTexture;
        public Material(string name) { this.name = name; }
    }

    public class Renderer : Component
    {
        Material[] mats = new Material[0];
        /// <summary>Hands back a copy, as the engine does; assign the array to change it.</summary>
        public Material[] materials { get { return (Material[])mats.Clone(); } set { mats = (Material[])value.Clone(); } }
    }

    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }
    public class TrailRenderer : Renderer { }
    public class SpriteRenderer : Renderer { public Sprite sprite; public Color color = Color.white; }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];

        /// <summary>Puts each given mesh's vertices, moved by its matrix, into this mesh.</summary>
        public void CombineMeshes(CombineInstance[] combine)
        {
            var all = new List<Vector3>();
            foreach (CombineInstance c in combine)
                foreach (Vector3 v in c.mesh.vertices) all.Add(c.transform.MultiplyPoint(v));
            vertices = all.ToArray();
        }
    }

    public struct CombineInstance
    {
        public Mesh mesh;
        public Matrix4x4 transform;
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
        public Mesh mesh { get { return sharedMesh; } set { sharedMesh = value; } }
    }

    public class ParticleSystem : Component
    {
        public float startDelay;
        public void Play() { Engine.Print("effect: " + name + " plays at " + transform.position); }
    }

    public class Rigidbody : Component
    {
        /// <summary>
        /// In Unity a new Rigidbody starts non-kinematic and with gravity on; this stub starts
        /// kinematic and without gravity. AddForceAtPosition only stores the force, and the body
        /// never moves.
        /// </summary>
        public bool isKinematic = true;
        public bool useGravity;
        public Vector3 lastForce;
        public void AddForceAtPosition(Vector3 force, Vector3 position) { lastForce = force; }
    }

    public class Animator : Behaviour
    {
        public float speed = 1f;
        public readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        public readonly List<string> triggers = new List<string>();
        public void SetTrigger(string name) { triggers.Add(name); }
        public void SetBool(string name, bool value) { parameters[name] = value; }
        public void SetFloat(string name, float value) { parameters[name] = value; }
        public void SetInteger(string name, int value) { parameters[name] = value; }
        public void SetLayerWeight(int layer, float weight) { parameters["layer" + layer] = weight; }
    }

    public class AudioClip : Object
    {
        public AudioClip(string name) { this.name = name; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f) { Engine.Print("sound: " + clip.name); }
        public void Play() { Engine.Print("music: " + (clip != null ? clip.name : name)); }
    }

    public static class AudioListener
    {
        static float listenerVolume = 1f;
        public static float volume
        {
            get { return listenerVolume; }
            set { listenerVolume = value; Engine.Print("AudioListener.volume = " + value); }
        }
    }

    public class CanvasGroup : Behaviour { public float alpha = 1f; }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void Invoke() { foreach (UnityAction a in listeners.ToArray()) a(); }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        public void SetAllDirty() { }
    }

    public class Text : Graphic { public string text = ""; }

    public class Image : Graphic { public Sprite sprite; }

    public class Button : Behaviour
    {
        public class ButtonClickedEvent : Events.UnityEvent { }
        public Image image;
        public bool interactable = true;
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }
}
