/*
 * Serializable daily gift data: a gift array with step and completion time, and each gift.
 */
using System;

[Serializable]
public class C_AllDailyGifts
{
    public C_DailyGift[] allGifts;
    public int dailyGiftContentStep;
    public DateTime completeDateTime;
}

[Serializable]
public class C_DailyGift
{
    public DailyGiftType giftType;
    public int value;
    public int AmmoId;
}
