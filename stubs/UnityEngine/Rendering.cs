// Stands in for the Unity engine, which cannot run here: camera, renderers, textures and sound.
// Nothing is drawn: `show` in the player lists what each component would show.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        const float screenWidth = 1920, screenHeight = 1080;
        public float orthographicSize = 5;

        public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();

        // Orthographic: the screen's height is twice the size in world units.
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float pixelsPerUnit = screenHeight / (2 * orthographicSize);
            return transform.position + new Vector3((position.x - screenWidth / 2) / pixelsPerUnit, (position.y - screenHeight / 2) / pixelsPerUnit, position.z);
        }
    }

    public class Renderer : Behaviour
    {
        public Material material;
        public int sortingOrder;
    }

    public class LineRenderer : Renderer
    {
        List<Vector3> points = new() { default, default };

        public int positionCount
        {
            get => points.Count;
            set
            {
                while (points.Count < value) points.Add(default);
                points.RemoveRange(value, points.Count - value);
            }
        }

        public void SetPosition(int index, Vector3 position) => points[index] = position;

        internal override Component Copy(GameObject owner)
        {
            var copy = (LineRenderer)base.Copy(owner);
            copy.points = new(points);
            return copy;
        }

        internal override string Show() => $"line of {positionCount} points {material?.color}";
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = new(1, 1, 1, 1);

        internal override string Show() => enabled ? $"sprite {(object)sprite ?? "none"} {color}" : "(sprite off)";
    }

    public class Material : Object
    {
        public Color color;
    }

    public class Texture : Object
    {
        public int width, height;
        internal Color[] pixels;

        protected Texture(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }
    }

    public enum TextureFormat { RGBA32 }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : base(width, height) { }

        // Nothing to upload to: there is no graphics card.
        public void Apply(bool updateMipmaps) { }
    }

    // Nothing renders into it, so it stays a blank picture of its size.
    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) : base(width, height) { }
    }

    public static class Graphics
    {
        public static void CopyTexture(Texture src, Texture dst) => Array.Copy(src.pixels, dst.pixels, src.pixels.Length);
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public float pixelsPerUnit { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) =>
            new() { texture = texture, rect = rect, pixelsPerUnit = pixelsPerUnit };

        public override string ToString() => $"{name}[{rect.width}x{rect.height}]";
    }

    // The speaker's stand-in: a line says whose sound plays.
    public class AudioSource : Behaviour
    {
        public void Play() => PlayerLoop.output.WriteLine($"{gameObject.name} plays its sound");
    }

    public class Canvas : Behaviour
    {
        internal override string Show() => enabled ? null : "(hidden)";
    }
}
