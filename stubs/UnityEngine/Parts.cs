// Stand-in for the Unity engine: renderers, animator, UI, event system and scene loading, as far as the game's
// scripts use them. Nothing is drawn; the host prints what they hold.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material
    {
        public Color color = Color.white;
    }

    public class MeshRenderer : Component
    {
        public Material material = new();
    }

    public class LineRenderer : Component
    {
        public bool enabled;
        public Vector3[] positions = { };
        public void SetPositions(Vector3[] points) => positions = points;
    }

    // Remembers the triggers fired; where a trigger's clip has an end event, the event's method runs on the object.
    public class Animator : Component
    {
        public Dictionary<string, string> clipEndEvents = new();
        public List<string> fired { get; } = new();

        public void SetTrigger(string name)
        {
            fired.Add(name);
            if (clipEndEvents.TryGetValue(name, out var method)) Player.Send(gameObject, method);
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = "";
    }

    public class Slider : Component
    {
        public float value;
    }

    public class Button : Component
    {
        public bool interactable = true;
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current;
        public bool pointerOverUI;

        void Awake() => current = this;
        public bool IsPointerOverGameObject() => pointerOverUI;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // Takes effect at the end of the frame.
        public static void LoadScene(int sceneBuildIndex) => Player.pending = sceneBuildIndex;
    }
}
