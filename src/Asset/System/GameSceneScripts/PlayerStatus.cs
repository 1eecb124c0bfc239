/*
 * Holds an online cube on its start point from when both players are in until the game starts or
 * finishes, moves it off the stage at the goal and tints it with its player's ink colour. Player
 * id 2 uses the 2P positions and colour, and any other id uses the 1P ones. Once every cube stands
 * on its start point, the client that owns the 2P cube sends RPC_SecondPlayerSetPos through the
 * ScriptsObject view, once per waiting phase.
 */
using UnityEngine;

/// <summary>
/// オンラインのプレイヤーキューブの状態（スタート位置、ゴール、色）
/// </summary>
public class PlayerStatus : MonoBehaviour
{
    private const float POSITION_RANGE = 0.01f;    // スタート位置に着いたとみなす距離

    public Vector3 startPos_F = new Vector3(6.0f, 0.25f, 0.489f);     // 1Pのスタート位置
    public Vector3 startPos_S = new Vector3(-6.0f, 0.25f, 0.489f);    // 2Pのスタート位置

    // ゴール後の待機位置（ステージの外なので塗れない）
    [SerializeField]
    private Vector3 goalPos_F = new Vector3(9.0f, 0.25f, 0.489f);
    [SerializeField]
    private Vector3 goalPos_S = new Vector3(-9.0f, 0.25f, 0.489f);

    private PhotonView m_photonView;
    private PhotonView variableScripts_photonView;
    private bool setPosSent;    // 2Pが配置完了を知らせたか

    private void Awake()
    {
        m_photonView = GetComponent<PhotonView>();
    }

    private void Start()
    {
        variableScripts_photonView = GameObject.Find("ScriptsObject").GetComponent<PhotonView>();
    }

    private void Update()
    {
        //二人揃ってからゲーム開始までは、スタート位置で待つ
        if (VariableScripts.MaxPlayerCompleted && !VariableScripts.GameStart && !VariableScripts.GameFinish)
        {
            transform.position = StartPos();

            //2Pは両方のキューブがスタート位置に着いたら知らせる
            if (!setPosSent && m_photonView.isMine && m_photonView.PlayerId == 2 && AllPlayerOnStartPos())
            {
                variableScripts_photonView.RPC("RPC_SecondPlayerSetPos", PhotonTargets.All);
                setPosSent = true;
            }
        }
        else
        {
            setPosSent = false;
        }
    }

    // シーンに入ったときにスタート位置へ
    public void SceneLoaded()
    {
        ResetValue();
    }

    // 次のラウンド・リトライのためにスタート位置へ戻す
    public void ResetValue()
    {
        transform.position = StartPos();
        setPosSent = false;
    }

    // ゴールラインに着いたら待機位置へ移動してゴールを知らせる
    public void EndPosMove()
    {
        if (!m_photonView.isMine)
        {
            return;
        }

        switch (m_photonView.PlayerId)
        {
            case 1:
                transform.position = goalPos_F;
                // The 1P goal flag is set on this client only, while the 2P goal reaches every
                // client by RPC.
                VariableScripts.PlayerGoal_1P = true;
                break;
            case 2:
                transform.position = goalPos_S;
                variableScripts_photonView.RPC("RPC_SecondPlayer_Goal", PhotonTargets.All);
                break;
        }
    }

    // キューブをプレイヤーのインク色にする
    public void ScratchColorChange()
    {
        switch (m_photonView.PlayerId)
        {
            case 1:
                GetComponent<Renderer>().material.color = new Color(VariableScripts.PlayerColor_1P_R, VariableScripts.PlayerColor_1P_G, VariableScripts.PlayerColor_1P_B);
                break;
            case 2:
                GetComponent<Renderer>().material.color = new Color(VariableScripts.PlayerColor_2P_R, VariableScripts.PlayerColor_2P_G, VariableScripts.PlayerColor_2P_B);
                break;
        }
    }

    private Vector3 StartPos()
    {
        return m_photonView.PlayerId == 2 ? startPos_S : startPos_F;
    }

    private bool AllPlayerOnStartPos()
    {
        foreach (PlayerStatus status in FindObjectsOfType<PlayerStatus>())
        {
            // A cube counts as placed within 0.01 units: at x 6.005 against 6.0 it passes, and at
            // 6.02 it fails. Every PlayerStatus in the scene must pass.
            if (Vector3.Distance(status.transform.position, status.StartPos()) > POSITION_RANGE)
            {
                return false;
            }
        }
        return true;
    }
}
