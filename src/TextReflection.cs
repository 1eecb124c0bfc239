/*
 * Sweeps a transform along local x while enabled and keeps a win particle system playing.
 * ReflectionEnabled starts the sweep, or stops it and resets the position.
 */
using UnityEngine;
using System.Collections;

public class TextReflection : MonoBehaviour
{
    private const float STARTPOS = -350f;
    private const float ENDPOS = 350f;
    private const float DELAY = 2.0f;
    [SerializeField] private float timeScale;
    [SerializeField] private Transform thisTransform;
    [SerializeField] private ParticleSystem winParticle;

    private float time;
    private float multi;
    private bool moveEnabled;

    private void Start()
    {
        moveEnabled = false;
        // Speed chosen so x travels 700 units, from -350 to +350, in timeScale seconds.
        multi = 700.0f / timeScale;
    }
    
    private void Update()
    {
        if(moveEnabled)
        {
            time += Time.deltaTime;
            thisTransform.localPosition = new Vector3(STARTPOS + multi * time, 0.0f, 0.0f);
       
            // The sweep continues past +350 for DELAY more seconds before snapping back, e.g. with
            // timeScale 1, x reaches 1750 at time 3 and then resets.
            if (time - timeScale >= DELAY && time >= timeScale)
            {
                thisTransform.localPosition = new Vector3(STARTPOS, 0.0f, 0.0f);    
                time = 0.0f;
            }
            
            // Restarts the particles whenever they have stopped during the sweep.
            if (!winParticle.isPlaying)
            {
                winParticle.Play();
            }
        }
    }

    public void ReflectionEnabled(bool b)
    {
        moveEnabled = b;
        // Disabling resets time, so the next enable starts again from -350.
        if (!b)
        {
            thisTransform.localPosition = new Vector3(STARTPOS, 0.0f, 0.0f);    
            time = 0.0f;
            winParticle.Stop();
        }
    }
    
    private IEnumerator Delay ()
    {
        yield return new WaitForSeconds(DELAY);
    }
}
