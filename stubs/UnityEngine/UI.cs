// Stand-in for Unity's UI, events, event system and scene management types the scripts use; nothing is drawn.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Toggle : Behaviour
    {
        public Graphic graphic;
    }

    public class Button : Behaviour
    {
        public Events.UnityEvent onClick = new Events.UnityEvent();
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void Invoke() => listeners.ToList().ForEach(l => l());
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current => Object.FindObjectOfType<EventSystem>();

        /// <summary>A tap presses the button under it; of several, the one made last.</summary>
        void Update()
        {
            if (!Input.GetMouseButtonDown(0))
                return;
            List<RaycastResult> hits = new List<RaycastResult>();
            RaycastAll(new PointerEventData(this) { position = new Vector2(Input.mousePosition.x, Input.mousePosition.y) }, hits);
            hits.Select(h => h.gameObject.GetComponent<UI.Button>()).LastOrDefault(b => b != null)?.onClick.Invoke();
        }

        /// <summary>The active UI elements (a RectTransform with a Graphic or Button) whose screen rect holds the point,
        /// unless a CanvasGroup above them lets rays through.</summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            Vector2 p = eventData.position;
            foreach (GameObject g in Host.objects.ToArray())
                if (g.activeInHierarchy && g.transform is RectTransform r && (g.GetComponent<UI.Graphic>() != null || g.GetComponent<UI.Button>() != null)
                    && Mathf.Abs(p.x - r.position.x) * 2 <= r.sizeDelta.x && Mathf.Abs(p.y - r.position.y) * 2 <= r.sizeDelta.y
                    && g.GetComponentsInParent<CanvasGroup>().All(c => c.blocksRaycasts))
                    raycastResults.Add(new RaycastResult { gameObject = g });
        }
    }

    public class PointerEventData
    {
        public Vector2 position;
        public PointerEventData(EventSystem eventSystem) { }
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>Only its namespace is used.</summary>
    public static class SceneManager
    {
    }
}
