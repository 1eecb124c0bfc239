/*
 * Removes root objects named exactly "New Game Object" from the active scene, once at Start and
 * again each time a Photon player connects.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// 不正に生成されるオブジェクト削除用
/// sceneの実行側では原因不明で生成される「New Game Object」名のオブジェクトを削除するが、
/// playerがjoinしないと実行されないっぽい
/// </summary>
public class DestroyUnknownObjects : MonoBehaviour
{
    void Start()
    {
        DestroyUnknowns();
    }

    void Update()
    {

    }

    void OnPhotonPlayerConnected()
    {
        DestroyUnknowns();
    }

    private void DestroyUnknowns()
    {
        Scene scene = SceneManager.GetSceneByBuildIndex(SceneManager.GetActiveScene().buildIndex);
        // Only root objects are scanned, so a child with that name stays.
        foreach (GameObject target in scene.GetRootGameObjects())
        {
            if (target.name == "New Game Object")
            {
                Destroy(target.gameObject);
            }
        }
    }
}
