// Stand-in for Unity's Camera: a top-down orthographic view of the stage (screen right = +x, screen up = +z).
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        // Half the screen height in world units, as in Unity.
        public float orthographicSize = 5f;

        public static Camera main =>
            GameObject.FindGameObjectsWithTag("MainCamera").Select(go => go.GetComponent<Camera>()).FirstOrDefault(c => c && c.isActiveAndEnabled);

        // A straight-down ray from the camera's height through the stage point under the screen pixel.
        public Ray ScreenPointToRay(Vector3 pos)
        {
            float unit = orthographicSize / (Screen.height / 2f);
            Vector3 p = transform.position;
            Vector3 origin = new Vector3(p.x + (pos.x - Screen.width / 2f) * unit, p.y, p.z + (pos.y - Screen.height / 2f) * unit);
            // The camera's rotation is ignored here, unlike Unity.
            return new Ray(origin, new Vector3(0f, -1f, 0f));
        }
    }
}
