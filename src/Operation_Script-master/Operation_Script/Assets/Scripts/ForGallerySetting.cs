using UnityEngine;
using UnityEngine.UI;

public class ForGallerySetting : MonoBehaviour
{
    [SerializeField]
    private Button thisBtn;

    // Start is called before the first frame update
    void Start()
    {
        // Clients that carry the gallery player name, which DontDestroyManager assigns when a room
        // has more than two players, get this button disabled.
        if (PhotonNetwork.playerName == VariableScripts.PLAYER_ATTRIBUTE_GALLERY)
        {
            thisBtn.interactable = false;
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}
