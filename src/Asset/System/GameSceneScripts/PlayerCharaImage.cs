/*
 * Shows a chosen sprite on a cube's character Image, or puts back the sprite and scale the Image
 * had at Awake. PlayerImageCheck puts the local player's own picture on the cube this client owns.
 * PlayerImageChange puts the sprite and size shared for player 1 or 2 on the cube with that
 * PhotonView player id.
 */
using UnityEngine;
using UnityEngine.UI;
using BayatGames.SaveGameFree;

/// <summary>
/// キューブに表示するキャラ画像
/// </summary>
public class PlayerCharaImage : MonoBehaviour
{
    private const string IMAGE_SIZE = "image_size";
    private const float DEFAULT_IMAGE_SIZE = 3f;

    [SerializeField]
    private Image charaImage;

    private Sprite defaultSprite;
    private Vector3 defaultScale;

    private void Awake()
    {
        defaultSprite = charaImage.sprite;
        defaultScale = charaImage.transform.localScale;
    }

    // 自分の画像を選んでいたら自分のキューブに表示
    public void PlayerImageCheck()
    {
        // Offline every cube goes on; online only the cube this client owns does.
        if (PhotonNetwork.connected && !GetComponent<PhotonView>().isMine)
        {
            return;
        }
        if (OptionManager.PlayerImageSelect == 2 && OptionManager.PlayerImageSprite != null)
        {
            // The size falls back to 3 when no image_size has been saved.
            ShowImage(OptionManager.PlayerImageSprite, SaveGame.Load<float>(IMAGE_SIZE, DEFAULT_IMAGE_SIZE));
        }
    }

    // ルームで共有された画像をそのプレイヤーのキューブに表示
    public void PlayerImageChange()
    {
        switch (GetComponent<PhotonView>().PlayerId)
        {
            case 1:
                ShowImage(VariableScripts.firstPlayerSprite, VariableScripts.firstPlayerSize);
                break;
            case 2:
                ShowImage(VariableScripts.secondPlayerSprite, VariableScripts.secondPlayerSize);
                break;
        }
    }

    // 画像がなければ元のキャラ画像に戻す
    private void ShowImage(Sprite sprite, float size)
    {
        if (sprite == null)
        {
            charaImage.sprite = defaultSprite;
            charaImage.transform.localScale = defaultScale;
            return;
        }
        charaImage.sprite = sprite;
        // The scale is uniform, so size 3 gives (3, 3, 3).
        charaImage.transform.localScale = new Vector3(size, size, size);
    }
}
