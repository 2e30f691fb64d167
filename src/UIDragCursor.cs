using UnityEngine;
using Zenmetor.AssetBundles;

/// <summary>
/// Screen-space drag & drop icon.
/// Once the UI is migrated to 4.6,
/// it can be replaced with Canvas, which will automatically handle the same thing.
/// </summary>

[RequireComponent(typeof(UITexture))]
public class UIDragCursor : MonoBehaviour
{
    /// <summary>
    /// Only the last instance that woke is reachable from the static methods. It is null after that
    /// instance is destroyed.
    /// </summary>
    static UIDragCursor mInstance;

    public Camera uiCamera;

    Transform mTrans;
    UITexture mUITexture;
    bool mUpdatePosition;

    void Awake() { mInstance = this; mUpdatePosition = true; }
    void OnDestroy() { mInstance = null; }

    void Start ()
    {
        mTrans = transform;
        mUITexture = GetComponentInChildren<UITexture>();

        if (uiCamera == null)
            uiCamera = UIManager.Instance.MainCamera;
    }

    void Update ()
    {
        // The icon only follows the pointer while a texture is set and mUpdatePosition is true.
        if (mUITexture.mainTexture != null && mUpdatePosition)
        {
            Vector3 pos = Input.mousePosition;
            if (uiCamera != null)
            {
                // The pointer position is normalised and clamped to the viewport, so the icon
                // stays on screen when the pointer leaves the window.
                pos.x = Mathf.Clamp01(pos.x / Screen.width);
                pos.y = Mathf.Clamp01(pos.y / Screen.height);
                mTrans.position = uiCamera.ViewportToWorldPoint(pos);
                if (uiCamera.isOrthoGraphic)
                {
                    mTrans.localPosition = NGUIMath.ApplyHalfPixelOffset(mTrans.localPosition, mTrans.localScale);
                    // z is fixed at -8 so the icon draws in front of the rest of the UI.
                    mTrans.localPosition = new Vector3(mTrans.localPosition.x, mTrans.localPosition.y, -8.0f);
                }
            }
            else
            {
                // With no camera, the screen position is treated as local space centred on the
                // screen.
                pos.x -= Screen.width * 0.5f;
                pos.y -= Screen.height * 0.5f;
                mTrans.localPosition = NGUIMath.ApplyHalfPixelOffset(pos, mTrans.localScale);
            }
        }
    }

    /// <summary>
    /// Clear the floating icon.
    /// </summary>

    static public void Clear () { Set((Texture)null); }

    /// <summary>
    /// Set the floating icon.
    /// </summary>

    static public void Set (Texture tex)
    {
        if (mInstance != null)
        {
            if (tex != null)
            {
                mInstance.mUITexture.enabled = true;
                mInstance.mUITexture.mainTexture = tex;
                mInstance.mUITexture.shader = UnityEngine.Shader.Find("Unlit/Transparent Colored");
                mInstance.mUITexture.MakePixelPerfect();
                // Positions the icon straight away so it does not appear at its old spot for one
                // frame.
                mInstance.Update();
            }
            else mInstance.mUITexture.enabled = false;
        }
    }

    //skill drag
    static public void Set(string skillIcon)
    {
        if (mInstance != null)
        {
            // A failed load or a non-Texture2D asset gives null, which hides the icon.
            Texture2D texture = Zenmetor.AssetBundles.AssetBundles.Load(skillIcon) as Texture2D;
            Set(texture);          
        }
    }

    /// <summary>
    /// If 'false', the drag & drop icon will freeze in place.
    /// </summary>

    static public bool UpdatePosition
    {
        get
        {
            return mInstance.mUpdatePosition;
        }
        set
        {
            mInstance.mUpdatePosition = value;
        }
    }
}
