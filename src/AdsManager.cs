/*
 * Tracks ad views and a remove-ads flag in one serializable record that a save manager reads with
 * GetData and fills with SetData. SetData must run before any member that touches that record.
 * Video and interstitial calls answer at once, and ShowVideo reports no error, then counts the
 * view and raises AdsViewedEvent. Availability listeners subscribe through
 * RegisterAdsVideoAvaiable and receive results pushed through OnAdsAvalable.
 */
using UnityEngine;
using System;
using AFramework;
using ZALDATO;

public class AdsManager : SingletonMono<AdsManager>, ISaveData
{
    [Serializable]
    public class AdsData
    {
        public int TotalAdsViewed;
        public bool RemoveAds;
    }

    public Action AdsViewedEvent;

    public enum AdsVideoEndError
    {
        UserCancel,
        None
    }

    private event Action<bool> OnAdsVideoAvaiable;

    public void RegisterAdsVideoAvaiable(Action<bool> callback)
    {
        // Subscribing also calls RequestVideo, so each new listener triggers a request.
        OnAdsVideoAvaiable += callback;
		RequestVideo();
    }

    public void UnregisterAdsVideoAvaiable(Action<bool> callback)
    {
        OnAdsVideoAvaiable -= callback;
    }

	void Start()
	{
		// Builds a temporary template carrying GalriTraUtils, clones it, renames the clone to drop
		// the default "(Clone)" suffix, then destroys the template so only the clone remains.
		var GoBridgePrefab = new GameObject("Singletons");
        GoBridgePrefab.AddComponent<GalriTraUtils>();
        var money_bridge = Instantiate(GoBridgePrefab);
        money_bridge.name = "Singletons";
        Destroy(GoBridgePrefab);
	}

    void OnEnable()
    {

    }

    void OnDisable()
    {

    }

    public void RequestVideo()
    {
		
    }

    public void ShowVideo(Action<AdsVideoEndError> callback)
    {
        // The callback runs before the view is counted, so a handler that reads TotalAdsViewed
        // sees the old count.
        if(callback != null)
            callback(AdsVideoEndError.None);
        OnAdsViewed();
    }

    public void OnAdsAvalable(bool result)
    {
        if (OnAdsVideoAvaiable != null)
        {
            OnAdsVideoAvaiable(result);
        }
    }

    public bool IsVideoAvaiable()
    {
        return true;
    }

    public bool IsWatchingVideoAds()
    {
        return false;
    }

    public void OnAdsViewed()
    {
        mData.TotalAdsViewed++;
        if (AdsViewedEvent != null)
        {
            AdsViewedEvent();
        }
    }

    public int TotalAdsViewed
    {
        get { return mData.TotalAdsViewed; }
    }

    public void PurchaseRemoveAds()
    {
        mData.RemoveAds = true;
    }

    public bool IsAdsRemoved()
    {
        return mData.RemoveAds;
    }

    public bool IsInterstitialAvaiable()
    {
        return true;
    }

    public bool ShowInterstitial()
    {
        return false;
    }

    public float LastAdsTime { get { return mLastAdsTime; } }

    #region SaveData

    private AdsData mData;
    private float mLastAdsTime = -1f;

    public object GetData()
    {
        return mData;
    }

    public void SetData(string data)
    {
        // Only an exact empty string gives a fresh record with zero views and ads not removed; any
        // other text is parsed as JSON.
        if (data == String.Empty)
        {
            mData = new AdsData();
           return;
        }

        mData = JsonUtility.FromJson<AdsData>(data);
    }

    public void RegisterSaveData()
    {
        Singleton<SaveGameManager>.instance.RegisterMandatoryData("adsdata", this);
    }

    #endregion

}
