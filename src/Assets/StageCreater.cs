/*
 * Restores the Stage object's texture to the image for the current StageNum. It writes into the
 * texture the renderer already uses.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Stageのステージ画像を塗られる前の状態に作り直す
/// </summary>
public class StageCreater : MonoBehaviour
{
    [SerializeField]
    private Texture2D[] stageImages;    // ステージ画像(StageNum順、Stageの画像と同じ大きさ)

    private Renderer stageRenderer;
    private Texture2D stageTexture;     // ScratchCanvasStatusが元画像として読むテクスチャ

    private void Awake()
    {
        stageRenderer = GameObject.Find("Stage").GetComponent<Renderer>();
        stageTexture = (Texture2D)stageRenderer.material.mainTexture;
    }

    // StageNumのステージ画像をStageに戻す
    public IEnumerator ReCreateStageImage()
    {
        // Copying the pixels needs both textures to be the same size and the source to be
        // readable. Apply uploads the change.
        stageTexture.SetPixels(stageImages[VariableScripts.StageNum].GetPixels());
        stageTexture.Apply();
        stageRenderer.material.mainTexture = stageTexture;
        yield return null;
    }
}
