// Stands in for the Unity engine, which cannot run here: the frame loop that runs the scripts,
// scene loading, the pointer's messages to sprites, button clicks and the screen's listing.
using System.Collections;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        public const float frameTime = 0.02f;
        public static TextWriter output = Console.Out;
        internal static readonly List<GameObject> objects = new();
        internal static readonly List<GameObject> destroyed = new();
        static readonly List<Routine> routines = new();
        static readonly Dictionary<string, Action> scenes = new();
        internal static string sceneToLoad;
        static bool building;
        static int frameCount;
        static GameObject hovered;

        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator steps;
            public float resumeAt;
            public int frame;
        }

        // Starts a new run with no scene, nothing pressed and time running.
        public static void Reset(TextWriter writer)
        {
            output = writer;
            objects.Clear();
            destroyed.Clear();
            routines.Clear();
            scenes.Clear();
            sceneToLoad = null;
            hovered = null;
            Time.timeScale = 1;
            Application.hasQuit = false;
            Input.mousePosition = default;
            Input.mouseHeld = Input.mousePressed = false;
            Input.keyPressed = KeyCode.None;
        }

        public static void RegisterScene(string name, Action build) => scenes[name] = build;

        public static void Frame()
        {
            if (sceneToLoad != null) Load();
            frameCount++;
            Time.time += Time.deltaTime;
            SendMouseEvents();
            var behaviours = objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
            foreach (var behaviour in behaviours.Where(b => b.enabled && !b.started).ToList())
            {
                behaviour.started = true;
                behaviour.Send("Start");
            }
            foreach (var behaviour in behaviours)
                if (behaviour.started && behaviour.enabled && behaviour.gameObject.activeInHierarchy) behaviour.Send("Update");
            foreach (var routine in routines.ToArray())
                if (routine.frame != frameCount && Time.time >= routine.resumeAt) Step(routine);
            foreach (var obj in destroyed) Remove(obj);
            destroyed.Clear();
            Input.mousePressed = false;
            Input.keyPressed = KeyCode.None;
        }

        static GameObject[] Roots => objects.Where(g => g.transform.parent == null).ToArray();

        static void Load()
        {
            objects.Clear();
            routines.Clear();
            hovered = null;
            building = true;
            scenes[sceneToLoad]();
            building = false;
            sceneToLoad = null;
            foreach (var obj in Roots) Awaken(obj);
        }

        // Awake runs once, when an object is first active; a scene's objects wait until it is built.
        internal static void Awaken(GameObject obj)
        {
            if (building || !obj.activeInHierarchy) return;
            foreach (var behaviour in obj.components.OfType<MonoBehaviour>().Where(b => !b.awoken).ToList())
            {
                behaviour.awoken = true;
                behaviour.Send("Awake");
            }
            foreach (Transform child in obj.transform) Awaken(child.gameObject);
        }

        static void Remove(GameObject obj)
        {
            foreach (Transform child in obj.transform) Remove(child.gameObject);
            obj.transform.Attach(null);
            objects.Remove(obj);
            routines.RemoveAll(r => r.owner.gameObject == obj);
        }

        // Runs to the first yield at once, as Unity does.
        internal static void StartRoutine(MonoBehaviour owner, IEnumerator steps)
        {
            var routine = new Routine { owner = owner, steps = steps };
            routines.Add(routine);
            Step(routine);
        }

        static void Step(Routine routine)
        {
            if (!routine.steps.MoveNext())
            {
                routines.Remove(routine);
                return;
            }
            routine.frame = frameCount;
            routine.resumeAt = Time.time + (routine.steps.Current is WaitForSeconds wait ? wait.seconds : 0);
        }

        // Shown: active, and under no disabled Canvas.
        static bool Shown(GameObject obj)
        {
            for (var t = obj.transform; t != null; t = t.parent)
                if (!t.gameObject.activeSelf || t.GetComponent<Canvas>() is { enabled: false }) return false;
            return true;
        }

        // As Unity's physics would for a collider the size of the sprite: the topmost shown sprite under the pointer.
        static void SendMouseEvents()
        {
            var camera = Camera.main;
            GameObject hit = null;
            if (camera != null)
            {
                Vector3 point = camera.ScreenToWorldPoint(Input.mousePosition);
                hit = objects.LastOrDefault(g => Shown(g) && g.GetComponent<SpriteRenderer>()?.sprite is Sprite s
                    && Mathf.Abs(point.x - g.transform.position.x) <= s.rect.width / s.pixelsPerUnit / 2
                    && Mathf.Abs(point.y - g.transform.position.y) <= s.rect.height / s.pixelsPerUnit / 2);
            }
            if (hovered != null && hovered != hit) Send(hovered, "OnMouseExit");
            hovered = hit;
            if (hit == null) return;
            Send(hit, "OnMouseOver");
            if (Input.GetMouseButtonDown(0)) Send(hit, "OnMouseDown");
        }

        static void Send(GameObject obj, string message)
        {
            foreach (var behaviour in obj.components.OfType<MonoBehaviour>().ToList()) behaviour.Send(message);
        }

        // Clicks the Button of the shown object of that name, as Unity's EventSystem would.
        public static bool Click(string name)
        {
            var button = objects.Find(g => g.name == name && Shown(g))?.GetComponent<Button>();
            button?.onClick.Invoke();
            return button != null;
        }

        // The renderer's stand-in: each shown object under its parent, with what it shows.
        public static void Show(TextWriter writer)
        {
            foreach (var obj in Roots) Show(writer, obj, "");
        }

        static void Show(TextWriter writer, GameObject obj, string indent)
        {
            if (!obj.activeSelf) return;
            writer.WriteLine(string.Join(" ", obj.components.Select(c => c.Show()).Where(s => s != null).Prepend(indent + obj.name)));
            if (obj.GetComponent<Canvas>() is { enabled: false }) return;
            foreach (Transform child in obj.transform) Show(writer, child.gameObject, indent + "  ");
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // Replaces the scene at the start of the next frame.
        public static void LoadScene(string sceneName) => PlayerLoop.sceneToLoad = sceneName;
    }
}
