using UnityEngine;

/// <summary>
/// インク無限の場合効果エフェクトを削除するスクリプト
/// </summary>
public class HealingEffectStatus : MonoBehaviour
{

    // Start is called before the first frame update
    void Start()
    {
        // With unlimited ink the healing effect has no use, so the object removes itself on its
        // first frame.
        if(!VariableScripts.InkLimited_bool)
        {
            Destroy(this.gameObject);
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
