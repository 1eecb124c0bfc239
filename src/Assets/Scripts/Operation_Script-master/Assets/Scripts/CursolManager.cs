/*
 * Keeps one persistent cursor controller alive across scenes and decides each frame whether the
 * system cursor is shown. Pressing C pins visibility to a toggled value; otherwise the cursor is
 * visible over UI and empty space and hidden while it points at an object tagged Stage or
 * HealObject.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class CursolManager : MonoBehaviour
{

    // シングルトンの対象にするためのインスタンス変数
    private static CursolManager instance;

    // クラス外からインスタンスを取得するためのプロパティ
    public static CursolManager Instance
    {
        // Finds an instance in the scene on first access, or creates a persistent one if none
        // exists.
        get
        {
            // オブジェクトがまだ作られていない場合(初回アクセス時)
            if (instance == null)
            {
                // オブジェクトをシーン内から探して取得してみる
                instance = FindObjectOfType<CursolManager>();

                // それでもnullだったら新しくオブジェクトを作る
                if (instance == null)
                {
                    GameObject newObj = new GameObject("CursolManager");
                    instance = newObj.AddComponent<CursolManager>();
                    DontDestroyOnLoad(newObj);  // シーン切替で破棄されないようにする
                }
            }
            return instance;
        }
    }

    // Awakeで、登録されたインスタンスをこのクラスのインスタンスにする
    void Awake()
    {
        // The first instance to wake becomes the singleton; any later copy destroys its own
        // GameObject.
        if (instance == null)
        {    // もしインスタンスが登録されていなかったら
             // このクラスのインスタンスを登録する
            instance = this;

            // シーンが切り替わる時に破棄しないようにする
            DontDestroyOnLoad(this.gameObject);
        }
        else
        {
            if (instance != this)
            {
                // そうでなければ、自身を削除する
                Destroy(this.gameObject);
            }
        }
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.C))
        {
            // While the flag is true, the automatic branch below is skipped and the cursor keeps
            // the toggled value.
            isCursorVisibleFix = !isCursorVisibleFix;
            Cursor.visible = isCursorVisibleFix;
        }
        else
        {
            if (!isCursorVisibleFix)
            {
                bool canGazeUI_bool = true;

                // Pointing at UI counts as visible without a physics raycast.
                if (EventSystem.current.IsPointerOverGameObject())
                {
                    canGazeUI_bool = true;
                }
                else
                {
                    RaycastHit hit;

                    if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit))
                    {
                        Debug.Log("Raycast hit: " + hit.collider.name);

                        if (hit.collider.CompareTag("Stage") || hit.collider.CompareTag("HealObject"))
                        {
                            canGazeUI_bool = false;
                        }
                    }
                }

                // Cursor.visible is written only on a change; isCursorVisible records what this
                // branch last wrote, not what the C key set.
                if (isCursorVisible != canGazeUI_bool)
                {
                    isCursorVisible = canGazeUI_bool;
                    Cursor.visible = isCursorVisible;
                }
            }
        }
    }

    /// <summary>
    /// Returns the name of the first UI hit under the mouse, the frontmost since EventSystem sorts
    /// its results, or an empty string when nothing is hit.
    /// </summary>
    string GetUIObjectName()
    {
        PointerEventData pointer = new PointerEventData(EventSystem.current);
        pointer.position = Input.mousePosition;
        List<RaycastResult> result = new List<RaycastResult>();
        EventSystem.current.RaycastAll(pointer, result);

        if (result.Count > 0)
            return result[0].gameObject.name;

        return string.Empty;
    }
    private bool isCursorVisible = true;

    private bool isCursorVisibleFix;
}
