/*
 * Builds the on-screen keyboard at Start. It creates one pad per letter under wordPadParent in
 * three staggered rows, plus left-arrow, up-arrow and Enter pads. Each letter pad gets the
 * lowercase and uppercase characters at the same index of the two arrays. Each is also added to
 * PlayerNameManager.WordPadList, which the Shift and up-arrow handling loop over. That list must
 * already exist, which PlayerNameManager.Awake ensures.
 */
using UnityEngine;
using UnityEngine.UI;

public class CreateWordPad : MonoBehaviour
{
    [SerializeField]
    GameObject wordPadParent;
    [SerializeField]
    GameObject wordPad;
    [SerializeField]
    GameObject spetialPad;
    [SerializeField]
    GameObject enterPad;
    [SerializeField]
    Sprite upArrowImage, leftArrowImage, enterArrowImage;

    /// <summary>
    /// Each array has 27 entries, and both must stay aligned by index: entry i here pairs with
    /// entry i of secondWords, so the last key is "." and "-".
    /// </summary>
    string[] firstWords = new string[]
    {
        "q","w","e","r","t","y","u","i","o","p",
        "a","s","d","f","g","h","j","k","l",
        "z","x","c","v","b","n","m",".",
    };
    string[] secondWords = new string[]
    {
        "Q","W","E","R","T","Y","U","I","O","P",
        "A","S","D","F","G","H","J","K","L",
        "Z","X","C","V","B","N","M","-"
    };

    /// <summary>
    /// Row starting x values, each 60 further right than the one above, which gives the stagger.
    /// </summary>
    const float START_FX = -410f;
    const float START_SX = -350f;
    const float START_TX = -290f;

    const float SPACE_X = 80f;

    const float START_Y = -30f;

    /// <summary>
    /// Row pitch: row two sits at y -120 and row three at y -210.
    /// </summary>
    const float SPACE_Y = -90f;

    //１行に並べる数
    const int FIRSTLINE = 10;
    /// <summary>
    /// Row sizes 10, 9 and 8 add up to 27, the array length. The index limits 10 and 19 below come
    /// from these sizes.
    /// </summary>
    const int SECONDLINE = 9;
    const int THIRDLINE = 8;

    // Start is called before the first frame update
    void Start()
    {
        CreateKeyBoard();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    //キーボードをつくる
    void CreateKeyBoard()
    {
        for (int i = 0; i < firstWords.Length; i++)
        {
            //ワードオブジェクトをつくってもってくる
            GameObject _word = Instantiate(wordPad, Vector3.zero, Quaternion.identity);
            //ワードオブジェクトに文字をいれる
            _word.GetComponent<WordPanelController>().thisFirstWord = firstWords[i];
            _word.GetComponent<WordPanelController>().thisSecondWord = secondWords[i];

            _word.transform.SetParent(wordPadParent.transform);
            // SetParent keeps world scale by default, so local scale is reset to 1 after
            // reparenting.
            _word.transform.localScale = new Vector3(1, 1, 1);
            //ワードパネルを並べる
            float startX = START_FX;
            float nowY = START_Y;
            int altNum = FIRSTLINE;
            int line = i;
            // Indices 0 to 9 form row one, 10 to 18 row two (line = i - 10), and 19 to 26 row
            // three (line = i - 19). For example, i = 12 ("d") gives x = -350 + 80 × 2 = -190 and
            // y = -120.
            if (i > FIRSTLINE - 1 && i < 19)
            {
                startX = START_SX;
                nowY += SPACE_Y;
                line = i - FIRSTLINE;
                altNum = SECONDLINE;
            }
            else if (i >= 19)
            {
                startX = START_TX;
                nowY += SPACE_Y * 2;
                line = i - 19;
                altNum = THIRDLINE;
            }
            
            // line is always below altNum, so the modulo leaves it unchanged.
            _word.transform.localPosition = new Vector3(startX + SPACE_X * (line % altNum), nowY, 0);

            //リストに登録
			PlayerNameManager.WordPadList.Add(_word);
        }
        //点と矢印のワードパネルを並べる
        for (int i = 0; i < 2; i++)
        {
            // i = 0 is the left arrow at the right end of row one. i = 1 is the up arrow at x
            // -400, left of row three at y -210. Their key strings must match the cases in
            // SpetialPanelController.Clicked.
            GameObject _spetialWord = Instantiate(spetialPad, Vector3.zero, Quaternion.identity);

            _spetialWord.transform.SetParent(wordPadParent.transform);
            _spetialWord.transform.localScale = new Vector3(1, 1, 1);

            //向きを設定
            if (i == 0)
            {
                _spetialWord.transform.Find("ArrowImage").GetComponent<Image>().sprite = leftArrowImage;
                _spetialWord.GetComponent<SpetialPanelController>().key = "LeftArrow";
                _spetialWord.transform.localPosition = new Vector3(420f, START_Y, 0f);
            }
            else if (i == 1)
            {
                _spetialWord.transform.Find("ArrowImage").GetComponent<Image>().sprite = upArrowImage;
                _spetialWord.GetComponent<SpetialPanelController>().key = "UpArrow";
                _spetialWord.transform.localPosition = new Vector3(-400f, START_Y - 180f, 0f);
            }
        }
        //Enterの処理
        {
            // The Enter pad sits at y -165, between rows two and three.
            // EnterPanelController.Clicked only acts when key is "Enter".
            GameObject _spetialWord = Instantiate(enterPad, Vector3.zero, Quaternion.identity);

            _spetialWord.transform.SetParent(wordPadParent.transform);
            _spetialWord.transform.localScale = new Vector3(1, 1, 1);

            _spetialWord.transform.Find("ArrowImage").GetComponent<Image>().sprite = enterArrowImage;
            _spetialWord.GetComponent<EnterPanelController>().key = "Enter";
            _spetialWord.transform.localPosition = new Vector3(410f, -165f, 0f);

        }

    }
}
