/*
 * Drives two UI sliders that compare the two players' scores, computed from pixel counters held in
 * the shared static VariableScripts. Start records the active scene's build index once, and each
 * Update uses it to choose how the scores are derived: a plain ratio against MaxPixel in scenes 1
 * and 4, or the per-player Calc methods in scenes 2 and 3. Once GameStart is set, both sliders
 * share a maximum equal to the sum of the two scores. ResetSlider returns the sliders to a -1..1
 * range at zero and clears the cached scores.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class SliderManager : MonoBehaviour
{

    [SerializeField] private Slider SliderObject_1P = null;
    [SerializeField] private Slider SliderObject_2P = null;

    private int sceneNum;

    private float Value_1P;
    private float Value_2P;

    /// <summary>
    /// Last computed score per player, which the Calc methods return unchanged while
    /// VariableScripts.GameFinish is true.
    /// </summary>
    private float ram_F, ram_S;
    private const float DEBUFF_3L = 1.125f;
    private const float DEBUFF_2L = 0.937f;
    private const float DEBUFF_L = 0.730f;
    private const float DEBUFF_M = 0.547f;
    private const float DEBUFF_S = 0.365f;

    /// <summary>
    /// Truncates toward zero at three decimals rather than rounding to nearest, e.g. 0.54791
    /// becomes 547.91, then 547, then 0.547.
    /// </summary>
    private float round(float f)
    {
        return (int)(f * 1000f) / 1000f;
    }

    /// <summary>
    /// Scores player one for scene 2 or scene 3 and caches the result in ram_F, so any call made
    /// after the game finishes keeps returning the last score.
    /// </summary>
    private float Calc_Value_1P(int num)
    {
        float Value = 0;
        
        if (!VariableScripts.GameFinish)
        {
            float debuff = 0f;
           
            // The divisor factor follows the brush size, so a larger brush needs more net black
            // pixels for the same score.
            switch (VariableScripts.BrushSize_1P)
            {
                case 0.5f:
                    debuff = DEBUFF_S;
                    break;

                case 0.75f:
                    debuff = DEBUFF_M;
                    break;
                    
                case 1f:
                    debuff = DEBUFF_L;
                    break;
                    
                case 1.25f:
                    debuff = DEBUFF_2L;
                    break;
                    
                case 1.5f:
                    debuff = DEBUFF_3L;
                    break;
                    
            }
           
            switch (num)
            {
                case 2:
                    // Example: with BlackPixelCount 10000 and brush 1f, the target is 7300, and
                    // 3650 black minus 0 white gives 0.5.
                    float TargetPixel = VariableScripts.BlackPixelCount * debuff;
                    Value = (VariableScripts.BlackCounter_1P - VariableScripts.WhiteCounter_1P) / TargetPixel;
                    break;
                    
                case 3:
                    float TotalPixel = VariableScripts.MaxPixel;
                    // Score is white pixels minus other pixels, as a share of MaxPixel.
                    Value = 1f * (VariableScripts.WhiteCounter_1P - VariableScripts.OtherCounter_1P) / TotalPixel;
                    break;
            }
            
            // Any num other than 2 or 3 leaves Value at 0. Otherwise the result is clamped to 0..1
            // before truncation.
            if (Value < 0f) {
                Value = 0f;
            }
            else if (Value >= 1f) {
                Value = 1f;
            }
            
            Value = round(Value);
            ram_F = Value;
            
        }
        
        
        return ram_F;
        
    }
    
    
    /// <summary>
    /// Same scoring as Calc_Value_1P, using player two's brush size and counters and caching in
    /// ram_S.
    /// </summary>
    private float Calc_Value_2P(int num)
    {
        float Value = 0;
        
        if (!VariableScripts.GameFinish)
        {
            float debuff = 0f;
           
            switch (VariableScripts.BrushSize_2P)
            {
                case 0.5f:
                    debuff = DEBUFF_S;
                    break;

                case 0.75f:
                    debuff = DEBUFF_M;
                    break;
                    
                case 1f:
                    debuff = DEBUFF_L;
                    break;
                    
                case 1.25f:
                    debuff = DEBUFF_2L;
                    break;
                    
                case 1.5f:
                    debuff = DEBUFF_3L;
                    break;
                    
            }
           
            switch (num)
            {
                case 2:
                    float TargetPixel = VariableScripts.BlackPixelCount * debuff;
                    Value = (VariableScripts.BlackCounter_2P - VariableScripts.WhiteCounter_2P) / TargetPixel;
                    break;
                    
                case 3:
                    float TotalPixel = VariableScripts.MaxPixel;
                    Value = 1f * (VariableScripts.WhiteCounter_2P - VariableScripts.OtherCounter_2P) / TotalPixel;
                    break;
                    
            }
            
            
            
            if (Value < 0f) {
                Value = 0f;
            }
            else if (Value >= 1f) {
                Value = 1f;
            }
            
            Value = round(Value);
            ram_S = Value;
            
        }
        return ram_S;
    }


    void Start()
    {
        // Read once, so the scoring mode is fixed for this object's lifetime. Build indices other
        // than 1 to 4 leave both scores unchanged.
        sceneNum = SceneManager.GetActiveScene().buildIndex;
        
        ram_F = 0f;
        ram_S = 0f;
    }

    void Update()
    {
        switch (sceneNum){
            
            case 1:
                // Not clamped, unlike the Calc methods, so this ratio can fall outside 0..1.
                Value_1P = round(VariableScripts.Value_1P / VariableScripts.MaxPixel);
                Value_2P = round(VariableScripts.Value_2P / VariableScripts.MaxPixel);
                break;
            
            case 2:
                Value_1P = Calc_Value_1P(sceneNum);
                Value_2P = Calc_Value_2P(sceneNum);
                break;
            
            case 3:
                Value_1P = Calc_Value_1P(sceneNum);
                Value_2P = Calc_Value_2P(sceneNum);
                break;
            
            case 4:
                Value_1P = round(VariableScripts.Value_1P / VariableScripts.MaxPixel);
                Value_2P = round(VariableScripts.Value_2P / VariableScripts.MaxPixel);
                break;
        }
       

        if (VariableScripts.GameStart)
        {
            // Giving both sliders the combined total as their maximum makes each bar show that
            // player's share, e.g. scores 0.3 and 0.1 give a maximum of 0.4, so the bars fill 75%
            // and 25%.
            var _maxValue = Value_1P + Value_2P;
            SliderUpdate(_maxValue);
        }

    }

    private void SliderUpdate(float _maxValue)
    {
        SliderObject_1P.maxValue = _maxValue;
        SliderObject_2P.maxValue = _maxValue;
        SliderObject_1P.minValue = 0;
        SliderObject_2P.minValue = 0;

        SliderObject_1P.value = Value_1P;
        SliderObject_2P.value = Value_2P;
    }

    /// <summary>
    /// Clearing the caches here means the next Calc call after a finished game no longer returns
    /// the frozen score. Value_1P and Value_2P are recomputed on the next Update.
    /// </summary>
    public void ResetSlider()
    {
        SliderObject_1P.maxValue = 1;
        SliderObject_2P.maxValue = 1;
        SliderObject_1P.minValue = -1;
        SliderObject_2P.minValue = -1;
        SliderObject_1P.value = 0;
        SliderObject_2P.value = 0;
        
        ram_F = 0f;
        ram_S = 0f;
    }
}
