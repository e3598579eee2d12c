// Stand-in for Unity's UI packages: UnityEngine.UI (Text, Image, Button), UnityEngine.Events
// (UnityEvent, UnityAction), UnityEngine.EventSystems (EventSystem) and UnityEngine.SceneManagement.
// Nothing is drawn; a button is clicked by invoking its onClick.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    [Serializable]
    public class UnityEvent
    {
        internal List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            listeners.Add(call);
        }

        public void Invoke()
        {
            foreach (var call in listeners.ToArray())
            {
                call();
            }
        }
    }
}

namespace UnityEngine.UI
{
    /// <summary>
    /// A UI element: its object gets a RectTransform, as in Unity.
    /// </summary>
    public abstract class Graphic : MonoBehaviour
    {
        public RectTransform rectTransform { get { return transform as RectTransform; } }

        internal override void OnAttached()
        {
            gameObject.UseRectTransform();
        }
    }

    public class Text : Graphic
    {
        public string text = string.Empty;
    }

    public class Image : Graphic
    {
        public Sprite sprite;

        /// <summary>
        /// Sizes are not kept, since nothing is drawn.
        /// </summary>
        public void SetNativeSize()
        {
        }
    }

    public class Button : MonoBehaviour
    {
        public class ButtonClickedEvent : Events.UnityEvent
        {
        }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        /// <summary>
        /// The Image on the button's own object.
        /// </summary>
        public Image image
        {
            get { return GetComponent<Image>(); }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; set; }

        [NonSerialized] private GameObject selected;

        public GameObject currentSelectedGameObject { get { return selected; } }

        public void SetSelectedGameObject(GameObject selected)
        {
            this.selected = selected;
        }

        void OnEnable()
        {
            current = this;
        }

        void OnDisable()
        {
            if (current == this)
            {
                current = null;
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// The game has one scene and loads none, so nothing is needed here.
    /// </summary>
    public static class SceneManager
    {
    }
}
