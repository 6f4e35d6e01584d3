// Stand-in for the Unity engine's assets and built-in components (Material, Texture, Sprite,
// Renderer, AudioClip, AudioSource, Camera), which can't be had here. Nothing is drawn and no
// sound is made; only the members that src/, example/ and tests/ call.
using System.Collections.Generic;

namespace UnityEngine {
    public class Material : Object {
        public Color color = Color.white;
        readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        readonly Dictionary<string, Vector2> scales = new Dictionary<string, Vector2>();
        readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();

        /// <summary>
        /// A blank material, for the host's scene.
        /// </summary>
        public Material() {
        }

        public Material(Material source) {
            name = source.name;
            color = source.color;
            textures = new Dictionary<string, Texture>(source.textures);
            scales = new Dictionary<string, Vector2>(source.scales);
            offsets = new Dictionary<string, Vector2>(source.offsets);
        }

        public void SetTexture(string property, Texture texture) => textures[property] = texture;
        public Texture GetTexture(string property) => textures.GetValueOrDefault(property);
        public void SetTextureScale(string property, Vector2 scale) => scales[property] = scale;
        public Vector2 GetTextureScale(string property) => scales.GetValueOrDefault(property, Vector2.one);
        public void SetTextureOffset(string property, Vector2 offset) => offsets[property] = offset;
        public Vector2 GetTextureOffset(string property) => offsets.GetValueOrDefault(property, Vector2.zero);
    }

    public class Texture : Object {
        public int width, height;
    }

    public class Texture2D : Texture {
        public Texture2D(int width, int height) {
            this.width = width;
            this.height = height;
        }
    }

    public class Sprite : Object {
        public Texture2D texture;
        public Rect rect;

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) {
            return new Sprite { texture = texture, rect = rect };
        }
    }

    public class Renderer : Component {
        Material shared;
        bool ownCopy;

        /// <summary>
        /// The first read after an assignment gives this renderer its own copy; the setter assigns
        /// the shared material.
        /// </summary>
        public Material material {
            get {
                if (!ownCopy && shared != null) {
                    shared = new Material(shared);
                    ownCopy = true;
                }
                return shared;
            }
            set {
                shared = value;
                ownCopy = false;
            }
        }
    }

    /// <summary>
    /// A blank placeholder with a name.
    /// </summary>
    public class AudioClip : Object {
    }

    /// <summary>
    /// Makes no sound; lastPlayed tells what Play played last, for checking.
    /// </summary>
    public class AudioSource : Behaviour {
        public AudioClip clip;
        public float pitch = 1;
        public float volume = 1;
        public AudioClip lastPlayed;

        public void Play() => lastPlayed = clip;
    }

    public class Camera : Behaviour {
        public float fieldOfView = 60;
        public float aspect = (float)Screen.width / Screen.height;

        public static Camera main => Engine.Find<Camera>();

        public void ResetAspect() => aspect = (float)Screen.width / Screen.height;
    }
}
