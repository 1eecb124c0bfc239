/*
 * Cycles a UI image through sprites, shown only while connected to Photon; at 24 fps after 2.5 s
 * the index is 60, and with 10 sprites 60 % 10 gives frame 0.
 */
using UnityEngine;
using UnityEngine.UI;
public class GifAnimation : MonoBehaviour
{

    public float fps = 24.0f; //コマ数

    public Sprite[] LoadingTexture; //texture置き場

    public float GifNum; //texture番号


    private Image thisImage;

    void Start()
    {
        thisImage = GetComponent<Image>();

        if (!PhotonNetwork.connected)
        {
            gameObject.SetActive(false);
        }
    }

    void Update()
    {
        //時間から自動的にgif番号を設定
        GifNum = Time.time * fps;

        //総サイズを超えたらループ
        GifNum %= LoadingTexture.Length;

        //現在のtexture番号 割当
        thisImage.sprite = LoadingTexture[(int)GifNum];

    }
}
