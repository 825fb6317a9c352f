// Stand-in for the Unity engine's rendering: Screen (its size from a setting), Camera (Camera.main
// by the MainCamera tag, screen/world conversions), and renderers, sprites, textures, materials,
// text meshes, particle systems and GUI buttons that keep what the game sets and draw nothing.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public static class Screen
    {
        public static int width => Settings.ScreenWidth;
        public static int height => Settings.ScreenHeight;
    }

    public sealed class Camera : Behaviour
    {
        /// <summary>The first enabled camera of an active object tagged MainCamera.</summary>
        public static Camera main => Engine.Components<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));

        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float fieldOfView { get; set; } = 60f;
        public float depth { get; set; }

        [NonSerialized] float? mAspect;

        /// <summary>The screen's width over its height, unless set.</summary>
        public float aspect
        {
            get { return mAspect ?? (float)Screen.width / Screen.height; }
            set { mAspect = value; }
        }

        /// <summary>Half the height of the view at a distance in front of the camera.</summary>
        float HalfHeight(float distance) =>
            orthographic ? orthographicSize : distance * (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);

        /// <summary>Screen pixels, z = world units in front of the camera, to a world point.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float halfHeight = HalfHeight(position.z);
            float x = (position.x / Screen.width * 2f - 1f) * halfHeight * aspect;
            float y = (position.y / Screen.height * 2f - 1f) * halfHeight;
            Quaternion rotation = transform.rotation;
            return transform.position + rotation * new Vector3(x, y, position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float halfHeight = HalfHeight(local.z);
            if (halfHeight == 0f) return new Vector3(Screen.width / 2f, Screen.height / 2f, local.z);
            return new Vector3((local.x / (halfHeight * aspect) + 1f) / 2f * Screen.width,
                (local.y / halfHeight + 1f) / 2f * Screen.height, local.z);
        }
    }

    #region Renderers

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public Material material { get; set; } = new Material();
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public sealed class MeshRenderer : Renderer
    {
    }

    public sealed class TextMesh : Component
    {
        public string text { get; set; } = "";
        public Color color { get; set; } = Color.white;
    }

    public sealed class ParticleSystem : Component
    {
        public Color startColor { get; set; } = Color.white;
        [NonSerialized] bool mPlaying;

        public bool isPlaying => mPlaying;
        public void Play() => mPlaying = true;
        public void Stop() => mPlaying = false;
    }

    #endregion

    #region Assets

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public sealed class Texture2D : Texture
    {
        /// <summary>A blank placeholder (what Resources gives for art).</summary>
        internal Texture2D() : this(8, 8)
        {
        }

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public sealed class Sprite : Object
    {
        internal Sprite()
        {
        }

        /// <summary>A sprite of part of a texture (nothing is drawn, so it keeps only its name).</summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { name = texture != null ? texture.name : "" };
    }

    public class Material : Object
    {
        internal Material()
        {
        }

        public Color color { get; set; } = Color.white;
    }

    #endregion

    public class GUI
    {
        /// <summary>True when the host clicks the button with this label (Engine.GuiClick).</summary>
        public static bool Button(Rect position, string text)
        {
            bool clicked = text != null && Engine.GuiClick == text;
            Engine.GuiClickTaken |= clicked;
            return clicked;
        }
    }
}

namespace UnityEngine.StandIn
{
    public static partial class Settings
    {
        /// <summary>GAME_SCREEN=WIDTHxHEIGHT: the screen in pixels (default 1080x1920, portrait).</summary>
        public static int ScreenWidth = ScreenSize(0, 1080);
        public static int ScreenHeight = ScreenSize(1, 1920);

        static int ScreenSize(int index, int fallback)
        {
            string[] parts = Env("GAME_SCREEN", "").ToLowerInvariant().Split('x');
            return parts.Length == 2 && int.TryParse(parts[index], NumberStyles.Integer, CultureInfo.InvariantCulture, out int value) && value > 0
                ? value : fallback;
        }
    }
}
