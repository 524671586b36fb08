// Stand-in for the Unity engine's UI (not the engine itself): the widgets hold the values the
// game's scripts set and read; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() { return isActiveAndEnabled; }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        private readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) { listeners.Add(call); }

        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray())
            {
                call();
            }
        }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.EventSystems;

    public class Graphic : UIBehaviour
    {
        public Color color { get; set; } = Color.white;
    }

    public class Text : Graphic
    {
        public string text { get; set; } = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
        public bool preserveAspect { get; set; }
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable { }

    public class Toggle : Selectable
    {
        public bool isOn { get; set; }
    }

    public class Slider : Selectable
    {
        private float current;
        /// <summary>As in the engine, a changed value calls the listeners the scene wired.</summary>
        public Events.UnityEvent onValueChanged = new Events.UnityEvent();

        /// <summary>
        /// The value is not clamped here and listeners get no argument, unlike Unity's Slider,
        /// which clamps to its minimum and maximum and passes the new value to its listeners.
        /// </summary>
        public float value
        {
            get { return current; }
            set
            {
                if (current != value)
                {
                    current = value;
                    onValueChanged.Invoke();
                }
            }
        }
    }

    public class ScrollRect : UIBehaviour
    {
        public float verticalNormalizedPosition { get; set; } = 1f;
    }

    public class Shadow : UIBehaviour { }

    public class Outline : Shadow { }
}
