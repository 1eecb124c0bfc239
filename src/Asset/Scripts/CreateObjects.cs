/*
 * Spawns one player prefab at (0, 0.25, 0) on Start and hands it the main camera.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// プレイヤー、インク生成用
/// </summary>
public class CreateObjects : MonoBehaviour
{
    private Vector3 PLAYERCREATEPOS = new Vector3(0, 0.25f, 0);

    [SerializeField] GameObject playerObject;
    void Start()
    {
        var player = Instantiate(playerObject, PLAYERCREATEPOS, Quaternion.identity);
        // Camera.main is the first enabled camera tagged MainCamera, and the prefab must carry a
        // PlayerOperation component.
        player.GetComponent<PlayerOperation>().PlayerCamera = Camera.main.GetComponent<Camera>();
    }

    // Update is called once per frame
    void Update()
    {

    }
}
