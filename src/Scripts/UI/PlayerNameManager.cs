/*
 * Loads, edits and saves the player's display name. The static NameList holds typed characters and
 * is shared with the on-screen keyboard pads. Awake splits the saved name into NameList one
 * character at a time. When nothing is saved, it builds a default from a random animal word and
 * the last part of the first IPv4 address found, and fixes that default in
 * VariableScripts.DefaultName once per run. While the keyboard panel is open, Update redraws the
 * input text when the list length changes. It also handles Backspace, the keys that commit and
 * save, Shift (ConvertWord on every pad) and other typed text.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using System;
using System.Net.Sockets;
using System.Net.NetworkInformation;

/// <summary>
/// プレイヤー名をセーブ、ロードするよ＾＾
/// </summary>
public class PlayerNameManager : MonoBehaviour
{
    const string NAMEKEY = "PlayerName";
    /// <summary>
    /// Returns the first IPv4 address of the first interface that is up and not loopback. It
    /// returns "" when there is no such address or a SocketException is thrown.
    /// </summary>
    string GetLocalIPAddress()
    {
        try
        {
            //アクティブなネットワークインターフェイスをすべて取得
            NetworkInterface[] interfaces = NetworkInterface.GetAllNetworkInterfaces();
            foreach (NetworkInterface i in interfaces)
            {
                if (i.OperationalStatus != OperationalStatus.Up || i.NetworkInterfaceType == NetworkInterfaceType.Loopback)
                    continue;
                //ネットワークインターフェイスのプロパティ情報を取得
                IPInterfaceProperties ip_inf = i.GetIPProperties();
                //IP情報を取得
                UnicastIPAddressInformationCollection uniCast = ip_inf.UnicastAddresses;
                foreach (UnicastIPAddressInformation addInf in uniCast)
                {
                    //IPv4のInterNetworkとInterNetworkV6の比較
                    if (addInf.Address.AddressFamily == AddressFamily.InterNetwork)
                    {
                        //IPアドレスを文字列に変換
                        string sIPAddress = addInf.Address.ToString();
                        Debug.Log("found IP " + sIPAddress);
                        return sIPAddress;
                    }
                }
            }
        }
        catch (SocketException)
        {
        }
        return "";
    }

    //入力された文字
    public static List<string> NameList;
    //ワードの親オブジェクトだけど空かも
	public static List<GameObject> WordPadList;

    /// <summary>
    /// Static, so it outlives this instance: only the first Awake of a run picks the random
    /// default, and later instances reuse VariableScripts.DefaultName.
    /// </summary>
    static bool onlyAwake_bool;
    [SerializeField] TMP_Text playerNameText, InputNameText;
    [SerializeField] GameObject KeyBoradPanel;
	int count;

	private void Awake()
	{
        // Both lists are rebuilt on every Awake. CreateWordPad fills WordPadList in its Start, and
        // Start runs after every Awake of objects loaded with the scene.
        NameList = new List<string>();
        WordPadList = new List<GameObject>();

        //保存されている名前をロードして
        string _text = BayatGames.SaveGameFree.SaveGame.Load(NAMEKEY, "");
		//見せる
		InputNameText.text = _text;

		//名前に入ってる文字を分解して一個ずつNameListに登録
		for(int i = 0; i < _text.Length; i++)
		{
			// One entry per character, so "Ab" becomes ["A", "b"].
			NameList.Add(_text.Substring(i, 1));
		}
		// Sets count as the baseline, so Update does not redraw the text it was just given.
		count = NameList.Count;

		//デフォルトで設定する名前
		string[] _defaultMode = new string[]
		{
			"Dog",
			"Cat",
			"Lion",
			"Mouse",
			"Elephant",
			"Rabbit",
			"Penguin",
			"Panda",
			"Giraffe",
			"Hamster"
		};
		// Taking the last element gives the address's final octet, so an address ending in 23 with
		// "Cat" yields "Cat_23". When no address is found, "" splits into one empty element and
		// the name is just "Cat_".
		string[] ip = GetLocalIPAddress().Split('.');
		int r = UnityEngine.Random.Range(0, _defaultMode.Length);
		// With no saved name, the first Awake uses the fresh random name and later Awakes reuse
		// the stored default, so the name stays stable across scene reloads.
		if (_text == "")
        {
            if(!onlyAwake_bool)
                _text = _defaultMode[r] + "_" + ip[ip.Length - 1];
            else
                _text = VariableScripts.DefaultName;
        }

        if(!onlyAwake_bool)
        {
            // Uses the same r and octet as above, so on the first run DefaultName equals the name
            // just built.
            VariableScripts.DefaultName = _defaultMode[r] + "_" + ip[ip.Length - 1];
            onlyAwake_bool = true;
        }
            playerNameText.text = _text;

		VariableScripts.MyName = _text;
        Debug.Log("My Name : " + VariableScripts.MyName);
    }

	// Start is called before the first frame update
	void Start()
    {
        
    }
    

    // Update is called once per frame
    void Update()
    {
        // Only a change in the number of entries causes a redraw.
        if (count != NameList.Count)
        {
            string _text = "";
            foreach (string n in NameList)
            {
                _text += n;
            }
            InputNameText.text = _text;
            count = NameList.Count;
        }
        // Backspace is handled first and returns, so its character in Input.inputString is never
        // appended by the branch below. On an empty list it does nothing.
        if (Input.GetKeyDown(KeyCode.Backspace) && KeyBoradPanel.activeSelf)
        {
            if (NameList.Count != 0)
            {
                NameList.RemoveAt(NameList.Count - 1);
            }
            return;
        }
        if (Input.GetKeyDown(KeyCode.KeypadEnter) || Input.GetKeyDown(KeyCode.End) || Input.GetKeyDown(KeyCode.Return))
        {
            //キーボードが出てるときに
            if (KeyBoradPanel.activeSelf)
            {
                string _name = "";
                //NameListの文字を一個にする
                for (int i = 0; i < NameList.Count; i++)
                {
                    _name += NameList[i];
                }

                //名前が入ってなかったらデフォルトに
                if (_name == "")
                {
                    _name = VariableScripts.DefaultName;
                    BayatGames.SaveGameFree.SaveGame.Save(NAMEKEY, "");
                }
                else
                {
                    //セーブする
                    BayatGames.SaveGameFree.SaveGame.Save(NAMEKEY, _name);
                }
                VariableScripts.MyName = _name;
                playerNameText.text = _name;
                KeyBoradPanel.SetActive(false);
                return;
            }
        }

        // Shift only converts the pads and returns, so nothing is appended this frame.
        if (Input.GetKeyDown(KeyCode.LeftShift) || Input.GetKeyDown(KeyCode.RightShift))
        {
            //キーボードが出てるときに
            if (KeyBoradPanel.activeSelf)
            {
				{
					foreach (var n in WordPadList)
					{
						n.GetComponent<WordPanelController>().ConvertWord();
						//まとめて変換させるやつ　二回以上呼ぶと戻る
					}
				}
                return;
            }
        }
        //スペースキー押したらってこと
        if (Input.GetKeyDown(KeyCode.Space))
        {
            //キーボードが出てるときに
            if (KeyBoradPanel.activeSelf)
            {
                return;
            }
        }

        if (Input.anyKeyDown)
        {
            // inputString can hold several characters typed in the same frame. They are added as
            // one entry, so a single Backspace then removes them all.
            var input = Input.inputString;
            if (input != "")
            {
                //キーボードが出てるときに
                if (KeyBoradPanel.activeSelf)
                {
                    Debug.Log(input);
                    NameList.Add(input);
                }
            }
        }
    }
}
