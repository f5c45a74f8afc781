using TapsellSDK;

/// <summary>
/// The rewarded video ad that is loaded, or why none is.
/// </summary>
public class TapsellAdvertisement
{
    public enum AdErrorType
    {
        None,
        NotAvailable,
        Error,
        IsLoading
    }

    public TapsellAd ad;
    public AdErrorType AdError = AdErrorType.None;
}
