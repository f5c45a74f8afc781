// Stands in for the Tapligh ad SDK (TaplighInterface and its result enums): there is never an ad.
using System;

public enum AdResult
{
    BAD_TOKEN_USED, INTERNAL_ERROR, NO_AD_READY, NO_INTERNET_ACSSES, AD_VIEWED_COMPLETELY, AD_CLICKED,
    AD_IMAGE_CLOSED, AD_VIDEO_CLOSED_AFTER_FULL_VIEW, AD_VIDEO_CLOSED_ON_VIEW
}

public enum LoadErrorStatus { NO_INTERNET_ACCSSES, BAD_TOKEN_USED, AD_UNIT_DISABLED, AD_UNIT_NOT_FOUND, INTERNAL_ERROR, NO_AD_READY }

public enum TokenResult { TOKEN_NOT_FOUND, TOKEN_EXPIRED, NOT_USED, SUCCESS, INTERNAL_ERROR }

public class TaplighInterface
{
    public static TaplighInterface Instance { get; } = new TaplighInterface();

    public Action<AdResult, string> OnAdListener;
    public Action<string> OnLoadReadyListener;
    public Action<LoadErrorStatus> OnLoadErrorListener;

    public void InitializeTapligh(string token) { }

    public void SetTestEnable(bool enabled) { }

    /// <summary>No ad can be loaded: reports NO_AD_READY to the load-error listener.</summary>
    public void LoadAd(string unitCode)
    {
        OnLoadErrorListener?.Invoke(LoadErrorStatus.NO_AD_READY);
    }

    /// <summary>No ad to show: reports NO_AD_READY to the ad listener.</summary>
    public void ShowAd(string unitCode)
    {
        OnAdListener?.Invoke(AdResult.NO_AD_READY, "");
    }
}
