// Stand-in for Unity's UnityEngine.EventSystems: the host points at objects with PointerEnter, PointerExit and PointerClick.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler
    {
    }

    public interface IPointerEnterHandler : IEventSystemHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler : IEventSystemHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }

    public class PointerEventData : BaseEventData
    {
        public Vector2 position;

        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
    }

    public class EventSystem : MonoBehaviour
    {
        static List<GameObject> hovered = new List<GameObject>();

        static EventSystem()
        {
            Engine.Resetting += () => hovered = new List<GameObject>();
        }

        public static EventSystem current => FindObjectsOfType<EventSystem>().FirstOrDefault(e => e.isActiveAndEnabled);

        public bool IsPointerOverGameObject() => Over().Any();

        // The objects under the pointer, the last one entered first.
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.AddRange(Over().Reverse().Select(go => new RaycastResult { gameObject = go }));
        }

        static IEnumerable<GameObject> Over() => hovered.Where(go => go && go.activeInHierarchy);

        // Host side: the pointer enters the object; the first object up its parents that handles it gets OnPointerEnter.
        public static void PointerEnter(GameObject target)
        {
            hovered.Remove(target);
            hovered.Add(target);
            Execute<IPointerEnterHandler>(target, h => h.OnPointerEnter(new PointerEventData(current)));
        }

        // Host side: the pointer leaves the object.
        public static void PointerExit(GameObject target)
        {
            hovered.Remove(target);
            Execute<IPointerExitHandler>(target, h => h.OnPointerExit(new PointerEventData(current)));
        }

        // Host side: a click on the object (a Button's onClick, when it is interactable).
        public static void PointerClick(GameObject target)
        {
            Execute<IPointerClickHandler>(target, h => h.OnPointerClick(new PointerEventData(current)));
        }

        // As in Unity, a handler that throws is logged and the game goes on.
        static void Execute<T>(GameObject target, Action<T> handle)
        {
            foreach (T handler in Handlers<T>(target))
            {
                try
                {
                    handle(handler);
                }
                catch (Exception e)
                {
                    Engine.Errors.Add(e);
                    Console.Error.WriteLine(e);
                }
            }
        }

        // Nothing under a disabled Canvas takes pointer events (it is not drawn).
        static List<T> Handlers<T>(GameObject target)
        {
            for (Transform t = target.transform; t != null; t = t.parent)
            {
                Canvas canvas = t.GetComponent<Canvas>();
                if (canvas && !canvas.enabled)
                {
                    return new List<T>();
                }
            }
            for (Transform t = target.transform; t != null; t = t.parent)
            {
                var found = t.GetComponents<T>().Where(h => !(h is Behaviour b) || b.isActiveAndEnabled).ToList();
                if (found.Count > 0)
                {
                    return found;
                }
            }
            return new List<T>();
        }
    }
}
