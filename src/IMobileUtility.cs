/*
 * Keeps one ad object alive across scene loads and drives an inline ad spot through the ad plugin.
 * Awake either claims the static instance or destroys the duplicate. Start registers and starts
 * the spot, and shows it at once when Visible is set. Show and Hide change the ad view after that.
 */
using UnityEngine;

public class IMobileUtility : MonoBehaviour 
{
    private static IMobileUtility mInstance = null;

    public static IMobileUtility instance
    {
        get { return mInstance; }
    }

    public string PartnerId;
    public string AndroidMediaId;
    public string IPhoneMediaId;
    public string AndroidSpotId;
    public string IPhoneSpotId;
    public IMobileSdkAdsUnityPlugin.AdType AdType;
    public IMobileSdkAdsUnityPlugin.AdAlignPosition AlignPosition;
    public IMobileSdkAdsUnityPlugin.AdValignPosition ValignPosition;
    public bool SizeAdjust;
    public bool Visible = false;

    private string mediaId;
    private string spotId;
    private int adViewId = 0;

    public void Awake()
    {
        // The first instance survives scene loads. Any later copy, such as one in a reloaded
        // scene, destroys its whole GameObject.
        if (mInstance == null)
        {
            mInstance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    void Start ()
    {
        mediaId = AndroidMediaId;
        spotId = AndroidSpotId;

        IMobileSdkAdsUnityPlugin.registerInline(PartnerId, mediaId, spotId);
        IMobileSdkAdsUnityPlugin.start(spotId);

        if (Visible)
        {
            adViewId = IMobileSdkAdsUnityPlugin.show(spotId, AdType, AlignPosition, ValignPosition, SizeAdjust);
        }
    }

    public void Show ()
    {
        adViewId = IMobileSdkAdsUnityPlugin.show(spotId, AdType, AlignPosition, ValignPosition, SizeAdjust);
    }

    public void Hide ()
    {
        // adViewId stays 0 until show returns a view, so hiding before any show makes no plugin
        // call.
        if (adViewId != 0)
        {
            IMobileSdkAdsUnityPlugin.setVisibility(adViewId, false);
        }
    }

    public void Stop ()
    {
        if (adViewId != 0)
        {
            IMobileSdkAdsUnityPlugin.setVisibility(adViewId, false);
        }
    }
}
