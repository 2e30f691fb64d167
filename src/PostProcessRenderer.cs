/*
 * Runs a chain of blits over DeferredShadingRenderer.FBuffer on each PostProcess call: downsample
 * to quarter size, threshold, separable blur, and bloom back to full size. The result is then
 * copied into FBuffer, optionally through a phase material. A disabled stage is replaced by a
 * plain blit. StartPhasEffect's coroutine animates the phase material from a curve and holds
 * _phaseEnabled true meanwhile.
 */
using System.Collections;
using UnityEngine;

public class PostProcessRenderer : MonoBehaviour {
    //Filter
    public Material _downSampleMat;
    public Material _filterMat;
    //Blur
    public Material _blurMat;
    //Bloom
    public Material _bloomMat;
    //Phase
    public Material _phaseMat;
    /// <summary>
    /// Set only by PhaseEffect. While it is true, the final copy goes through _phaseMat.
    /// </summary>
    bool _phaseEnabled = false;
    public float _threhold = 1f;
    public float brightness = 1f;

    public bool enableDownsample = true;
    public bool enableBlur = true;
    public bool enableBloom = true;
    public bool enableFilter = true;
    public bool enablePhaseMove = true;

    //phase
    public AnimationCurve phaseAnim = new AnimationCurve();

    int Width {
        get {
            return Screen.width;
        }
    }

    int Height {
        get {
            return Screen.height;
        }
    }

    bool _postprocessEnabled;

    void Awake() {
        // Read once, so a settings change after Awake is ignored here.
        _postprocessEnabled = GameSettings.Instance.IsPostProcessActived();
    }

    public void PostProcess() {
        if (_postprocessEnabled) {
            // Integer division sizes the targets: at 1920x1080, temp1 is 960x540, temp2 and temp3
            // are 480x270, and temp4 is full size.
            RenderTexture temp1 = RenderTexture.GetTemporary(Width / 2, Height / 2, 0, RenderTextureFormat.ARGB32);
            RenderTexture temp2 = RenderTexture.GetTemporary(Width / 4, Height / 4, 0, RenderTextureFormat.ARGB32);
            RenderTexture temp3 = RenderTexture.GetTemporary(Width / 4, Height / 4, 0, RenderTextureFormat.ARGB32);
            RenderTexture temp4 = RenderTexture.GetTemporary(Width, Height, 0, RenderTextureFormat.ARGB32);
            temp1.filterMode = FilterMode.Bilinear;
            temp2.filterMode = FilterMode.Bilinear;
            temp3.filterMode = FilterMode.Bilinear;
            temp4.filterMode = FilterMode.Bilinear;

            if (enableDownsample) {
                Vector4 _vec = new Vector4(1f / Width, 1f / Height, 2f / Width, 2f / Height);
                _downSampleMat.SetVector("_TexelSize", _vec);
                Graphics.Blit(DeferredShadingRenderer.FBuffer, temp1, _downSampleMat);

                // Texel sizes double for this pass because its source, temp1, is half resolution.
                _vec = new Vector4(2f / Width, 2f / Height, 4f / Width, 4f / Height);
                _downSampleMat.SetVector("_TexelSize", _vec);
                Graphics.Blit(temp1, temp2, _downSampleMat);
            } else {
                Graphics.Blit(DeferredShadingRenderer.FBuffer, temp2);
            }
            
            if (enableFilter) {
                _filterMat.SetFloat("_Threshold", _threhold);
                Graphics.Blit(temp2, temp3, _filterMat);
            } else {
                Graphics.Blit(temp2, temp3);
            }

            if (enableBlur) {
                // Horizontal then vertical pass, where a step of 4/Width is one quarter-size
                // texel. The ping-pong leaves the result in temp3, where it also sits when blur is
                // off.
                Vector4 _filter = new Vector4(4f / Width, 0f, brightness, 0f);
                _blurMat.SetVector("_BlurParams", _filter);
                Graphics.Blit(temp3, temp2, _blurMat);
                _filter = new Vector4(0f, 4f / Height, brightness, 0f);
                _blurMat.SetVector("_BlurParams", _filter);
                Graphics.Blit(temp2, temp3, _blurMat);
            }
           
            if (enableBloom) {
                // Upsamples temp3 into full-size temp4 while sampling the unprocessed frame as
                // _OriginTex. FBuffer is only overwritten in the last step.
                _bloomMat.SetVector("_TexelSize", new Vector4(4f / Width, 4f / Height, 1f / Width, 1f / Height));
                _bloomMat.SetTexture("_OriginTex", DeferredShadingRenderer.FBuffer);
                Graphics.Blit(temp3, temp4, _bloomMat);
            } else {
                Graphics.Blit(temp3, temp4);
            }

            if (enablePhaseMove) {
                bool done = true;
                // While the phase coroutine runs, the copy uses _phaseMat. Otherwise it matches
                // the disabled case.
                if (_phaseEnabled) {
                    Graphics.Blit(temp4, DeferredShadingRenderer.FBuffer, _phaseMat);                   
                    done = false;
                }
                if(done) {
                    Graphics.Blit(temp4, DeferredShadingRenderer.FBuffer);                    
                }
            } else {
                Graphics.Blit(temp4, DeferredShadingRenderer.FBuffer);
            }
            // Returns all four to Unity's temporary pool. Each call takes a fresh set.
            RenderTexture.ReleaseTemporary(temp1);
            RenderTexture.ReleaseTemporary(temp2);
            RenderTexture.ReleaseTemporary(temp3);
            RenderTexture.ReleaseTemporary(temp4);
        }
    }

    IEnumerator PhaseEffect() {
        float time = 0f;
        // phaseAnim needs at least one key. The last key's time is the effect length.
        float maxTime = phaseAnim.keys[phaseAnim.keys.Length - 1].time;
        _phaseEnabled = true;
        // Yields once per frame, so it runs at least one frame even when maxTime is 0. Here z
        // carries the curve value.
        while(time <= maxTime) {
            float v = phaseAnim.Evaluate(time);
            _phaseMat.SetVector("_Filter", new Vector4(1f / Screen.width, 1f / Screen.height, v, 0f));
            time += Time.deltaTime;
            yield return null;
        }
        _phaseEnabled = false;
    }

    public void StartPhasEffect() {
        StartCoroutine(PhaseEffect());
    }
}
