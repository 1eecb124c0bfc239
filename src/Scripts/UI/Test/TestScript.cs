using UnityEngine;

public class TestScript : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        //移動
        iTween.MoveBy(gameObject, iTween.Hash("x", 10f, "time", 3f));

        //位置の加算
        iTween.MoveAdd(gameObject, iTween.Hash("y", 5f, "time", 1f, "delay", 0.5f));
    }

    // Update is called once per frame
    void Update()
    {

    }
}
