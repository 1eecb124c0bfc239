using UnityEngine;

public class TextUpdate : MonoBehaviour
{
    bool enable;
    float time;
    // Start is called before the first frame update
    void Start()
    {
        time = 0;
    }

    // Update is called once per frame
    void Update()
    {
        // The object hides itself 3 seconds after each enable; OnEnable restarts the countdown.
        if(enable)
        {
            time += Time.deltaTime;
            if(time >= 3)
            {
                time = 0;
                enable = false;
                this.gameObject.SetActive(false);
            }
        }
    }
    private void OnEnable()
    {
        enable = true;
        time = 0;
        Debug.Log("enable!");
    }
    private void OnDisable()
    {
        enable = false;
        time = 0;
    }
}
