/*
 * Hover button that sets the local Photon player name to a participant or spectator attribute. The
 * serialized joinOrWatch_str picks the case: "Join" assigns
 * VariableScripts.PLAYER_ATTRIBUTE_PLAYER, and "Watch" assigns PLAYER_ATTRIBUTE_GALLERY. Any other
 * value does nothing. Once joinGame_bool is true, hovering no longer changes the name.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class PlayerAttributeSettingBtn : MonoBehaviour,IPointerEnterHandler,IPointerExitHandler
{
    public bool joinGame_bool;
    [SerializeField] string joinOrWatch_str;    // 参加か、観戦か

    // Start is called before the first frame update
    void Start()
    {
        // 初期化
        joinGame_bool = false;
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    // マウスポインターがヒエラルキー上で重なった時に発生
    public void OnPointerEnter(PointerEventData eventData)
    {
        if (!joinGame_bool)
        {
            switch (joinOrWatch_str)
            {
                // ゲームに参加
                case "Join":
                    PhotonNetwork.playerName = VariableScripts.PLAYER_ATTRIBUTE_PLAYER;
                    Debug.Log(PhotonNetwork.player.NickName);
                    break;

                // 観戦
                case "Watch":
                    PhotonNetwork.playerName = VariableScripts.PLAYER_ATTRIBUTE_GALLERY;
                    Debug.Log(PhotonNetwork.player.NickName);
                    break;
            }
        }
    }

    // マウスポインターがヒエラルキー上離れた時の発生
    public void OnPointerExit(PointerEventData eventData)
    {
    }
}
