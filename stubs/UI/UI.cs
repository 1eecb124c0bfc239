// Stand-in for Unity's UI: UnityEngine.Events.UnityEvent, UnityEngine.UI (Graphic, Image, Text, Selectable, Button, Slider) and Canvas.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    // Persistent listeners are the ones a scene file holds: they are copied by Instantiate, and a listener on a
    // component of the copied object then calls the copy's component. Runtime listeners are not copied.
    public class UnityEvent : ICloneRemap
    {
        class Call
        {
            public Action invoke;
            public Func<Func<object, object>, Call> remap;
        }

        List<Call> persistent = new List<Call>();
        List<UnityAction> runtime = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            runtime.Add(call);
        }

        public void Invoke()
        {
            foreach (Call c in persistent.ToList())
            {
                c.invoke();
            }
            foreach (UnityAction a in runtime.ToList())
            {
                a();
            }
        }

        public void AddPersistent(UnityAction action)
        {
            persistent.Add(Persistent(action));
        }

        public void AddPersistent<T>(UnityAction<T> action, T arg)
        {
            persistent.Add(Persistent(action, arg));
        }

        static Call Persistent(UnityAction action) =>
            new Call { invoke = () => action(), remap = map => Persistent(Retarget(action, map)) };

        static Call Persistent<T>(UnityAction<T> action, T arg) =>
            new Call { invoke = () => action(arg), remap = map => Persistent(Retarget(action, map), (T)map(arg)) };

        static D Retarget<D>(D action, Func<object, object> map) where D : Delegate =>
            action.Target == null ? action : (D)Delegate.CreateDelegate(typeof(D), map(action.Target), action.Method);

        object ICloneRemap.CloneRemapped(Func<object, object> map)
        {
            var copy = (UnityEvent)MemberwiseClone();
            copy.persistent = persistent.Select(c => c.remap(map)).ToList();
            copy.runtime = new List<UnityAction>();
            return copy;
        }
    }
}

namespace UnityEngine
{
    public class Canvas : Behaviour
    {
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;

        public RectTransform rectTransform => transform as RectTransform;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Selectable : MonoBehaviour
    {
        /// <summary>
        /// A plain field here; in Unity, interactable is a property whose setter also updates the
        /// selectable's transition state.
        /// </summary>
        public bool interactable = true;
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        // A click reaches the listeners only while the button is active, enabled and interactable.
        public void OnPointerClick(PointerEventData eventData)
        {
            if (isActiveAndEnabled && interactable)
            {
                onClick.Invoke();
            }
        }
    }

    public class Slider : Selectable
    {
        float low, high = 1f, current;

        public float minValue
        {
            get => low;
            set
            {
                low = value;
                this.value = current;
            }
        }

        public float maxValue
        {
            get => high;
            set
            {
                high = value;
                this.value = current;
            }
        }

        public float value
        {
            get => current;
            // Setting the value raises no event here, whereas Unity's Slider invokes
            // onValueChanged when the value changes.
            set => current = Mathf.Clamp(value, low, high);
        }
    }
}
