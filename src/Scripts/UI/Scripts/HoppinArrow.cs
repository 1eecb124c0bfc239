/*
 * Makes a UI arrow hop by raising it and changing its width in step with a sine wave. Time runs at
 * twice real time. The absolute sine gives a rise of 0 to 10 above the origin. The width is 30
 * below the original when the sine is zero and back to full at its peaks. OnEnable records the
 * current position as the origin each time the object is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class HoppinArrow : MonoBehaviour
{
    const float TIMESCALE = 2f;
    const float POSRANGE = 10f;
    const float SCALERANGE = 30f;
    float time;
    Transform thisTransform;
    RectTransform thisRectTransform;

    //初期
    Vector3 thisPos,originPos;
    Vector3 thisScale,originScale;

    // Start is called before the first frame update
    void Start()
    {
        thisTransform = GetComponent<Transform>();
        thisRectTransform = GetComponent<RectTransform>();
        thisPos = thisTransform.localPosition;
        // sizeDelta is a Vector2 stored in a Vector3 with z = 0; only x and y are used.
        thisScale = thisRectTransform.sizeDelta;

        originPos = thisPos;
        originScale = thisScale;
    }

    // Update is called once per frame
    void Update()
    {
        {
            // |sin| repeats every π, and time grows by 2 per second, so one hop lasts π/2, about
            // 1.57 seconds.
            time += Time.deltaTime * TIMESCALE;

            float _upway = Mathf.Sin(time) * POSRANGE;
            float _scaleRange = Mathf.Sin(time) * SCALERANGE;
            if (_upway < 0)
            {
                _upway *= -1;
            }
            if(_scaleRange < 0)
            {
                _scaleRange *= -1;
            }
            thisPos = new Vector3(originPos.x, _upway + originPos.y,originPos.z);
            // Width = origin − (30 − |sin| × 30). For example, |sin| = 0.5 gives origin − 15.
            thisScale = new Vector2(originScale.x - (SCALERANGE - _scaleRange), originScale.y);
            thisTransform.localPosition = thisPos;
            thisRectTransform.sizeDelta = thisScale;
            Debug.Log("INM : " + _upway);
        }
    }

    private void OnEnable()
    {
        thisTransform = GetComponent<Transform>();
        thisPos = thisTransform.localPosition;
        // On first enable this runs before Start, which then records the same origin again.
        originPos = thisPos;
    }
}
