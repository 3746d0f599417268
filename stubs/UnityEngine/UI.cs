// Stands in for the Unity engine, which cannot run here: its UI and TextMeshPro components.
namespace UnityEngine.Events
{
    public class UnityEvent
    {
        readonly List<Action> listeners = new();

        public void AddListener(Action call) => listeners.Add(call);

        public void RemoveAllListeners() => listeners.Clear();

        public void Invoke()
        {
            foreach (var call in listeners.ToArray()) call();
        }
    }
}

namespace UnityEngine.UI
{
    /// <summary>
    /// Unlike Unity's Button, this stub has no interactable flag: every shown button fires its
    /// listeners.
    /// </summary>
    public class Button : Behaviour
    {
        public Events.UnityEvent onClick = new();

        internal override string Show() => "[button]";
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
        public Color color = new(1, 1, 1, 1);

        internal override string Show() => enabled ? $"image {(object)sprite ?? "none"} {color}" : "(image off)";
    }
}

namespace TMPro
{
    public class TMP_Text : UnityEngine.Behaviour
    {
        public string text = "";

        internal override string Show() => $"\"{text}\"";
    }

    public class TextMeshProUGUI : TMP_Text { }
}
