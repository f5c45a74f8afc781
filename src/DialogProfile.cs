using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

/// <summary>
/// Loads the player's profile from the server, shows stats and medals, and builds the avatar
/// picker.
/// </summary>
public class DialogProfile : Dialog
{
    public ProfileMedalController[] achivementMedals;
    public ProfileMedalController medal_lb1;
    public ProfileMedalController medal_lb2;
    public ProfileMedalController medal_lb3;
	public GameObject AvatarsPanel;
	public GameObject SelectAvatarButtonPrefab;

    private C_Avatar[] allAvatars;
    List<GameObject> avatarButtons = new List<GameObject>();

    //اطلاعات متنی برای نمایش
	public Text txtName;
    public Text txtClanName;
    public Text txtTrophy;
    public Text txtDisplayId;
    public Text txtWins;
    public Text txtWinSeries;
    public Text txtWinSeriesMax;
    public Text txtMaxTrophy;
    public Text txtExpLevel;
    public Text txtWin3Star;

    //بار آواتارهای بازیکن
	public ScrollRect avatarsScrollRect;
	private List<int> MyAvatars;

    /// <summary>
    /// Must be assigned before Start, which calls it right away.
    /// </summary>
    public SignalRConnectionController socket
    {
        get;
        set;
    }

    void Start()
    {


        socket.RequestProfile();
        socket.requestProfileComplete = requestProfileComplete;
    }

    private void requestProfileComplete(C_Profile profile)
    {
        //ذخیره تمام آواتارها برای انتخاب سایر آواتارها
        allAvatars = profile.allAvatars;

        //ذخیره آواتارهای دارای بازیکن
        if (MyAvatars == null)
            MyAvatars = new List<int>();
        // Cleared so a repeated profile response does not add duplicates.
        MyAvatars.Clear();
        foreach (var item in profile.playerAvatars)
        {
            MyAvatars.Add(item);
        }



        //نمایش نام و شماره بازیکن
        txtName.text = profile.DisplayName;
        txtDisplayId.text = profile.DisplayId;
        // XP level comes from local profile data, not from the server response.
        txtExpLevel.text = SharedInfo.profileData.XPLevel.ToString();
        //تعداد جامهای بازیکن
        txtMaxTrophy.text = profile.MaxTrophy.ToString();
        //نام کلن بازیکن (بسته به بروز رسانی کلن و یا تنظیماتی که از طرف کلن برای بازیکن انتخاب می شود تنظیم خواهد شد)
        txtClanName.text = MessaageManager.GetMessage(41);
        //تعداد جامهای بازیکن
        txtTrophy.text = profile.Trophy.ToString();
        //تعداد پیروزیها
        txtWins.text = profile.WinsCount.ToString();
        //تعداد پیروزیهای پشت سر هم
        txtWinSeries.text = profile.WinnerSerise.ToString();
        //بیشترین تعداد پیروزیهای پشت سر هم
        txtWinSeriesMax.text = profile.WinnerSeriseMax.ToString();
        //تعداد پیروزیهای سه ستاره
        txtWin3Star.text = profile.Win3Star.ToString();
        //انتخاب آواتار
        CreateAvatarButtons(profile.playerAvatars, profile.allAvatars);

        
        medal_lb1.Init(profile.GoldMedal, true);
        medal_lb2.Init(profile.SilverMedal, true);
        medal_lb3.Init(profile.BronzeMedal, true);
        //پردازش مدالها
        foreach (string subAchivementId in profile.achivementMedals)
        {
            //آیا این مدال با دیگر مدالها یکسان هست؟
            ProfileMedalController medal = achivementMedals.FirstOrDefault(x => x.subAchivementsId.FirstOrDefault(y => y == (subAchivementId)) != null);

            if (medal != null)
            {
                //آهسته و پی در پی روشن کردن مدالها
                medal.Init2(subAchivementId);
            }
        }
    }

    void Update()
    {
    }

    /// <summary>
    /// Rebuilds all avatar buttons. The old ones are destroyed first so repeated calls do not stack
    /// them.
    /// </summary>
    void CreateAvatarButtons(int[] avatarIDes, C_Avatar[] allAvatars)
    {

        //حذف دکمه های سابق
        foreach (GameObject item in avatarButtons)
        {
            Destroy(item);
        }
        avatarButtons.Clear();

        int index = 0;

        int avaterWidth = 180;
        int selectedAvatarIndex = -1;
        foreach (var item in allAvatars)
        {
            //ساخت دکمه آواتار
            GameObject avatarButton = Instantiate(SelectAvatarButtonPrefab, AvatarsPanel.transform);
            avatarButtons.Add(avatarButton);
            avatarButton.GetComponent<SelectAvatarButton>().Click += selectButton_Click;
            avatarButton.GetComponent<SelectAvatarButton>().AvatarId = item.Id;
            // Only the avatar matching the stored AvatarId starts highlighted.
            avatarButton.GetComponent<SelectAvatarButton>().IsSelected = item.Id == SharedInfo.profileData.AvatarId;
            if (item.Id == SharedInfo.profileData.AvatarId)
                selectedAvatarIndex = index;
            // Buttons sit in one row 180 px apart. For example, index 3 is placed at x = 540.
            avatarButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(avaterWidth * index, -122);
            avatarButton.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
            avatarButton.GetComponent<Transform>().localScale = new Vector3(1, 1, 1);
            bool fined = false;
            foreach (var ownAvatar in avatarIDes)
            {
                if (item.Id == ownAvatar)
                {
                    fined = true;
                    break;
                }
            }
            // Owned avatars are plain selectable buttons. The rest get a gem price plus the socket
            // and dialog manager they need to buy.
            if (fined)
                avatarButton.GetComponent<SelectAvatarButton>().ForBuy = false;
            else
            {
                //اگر کاربر آواتار را داشت که نیازی به انتقال به صفحه خرید نیست و در غیر اینصورت
                //نمایش خانه آواتار به صورت خرید
                avatarButton.GetComponent<SelectAvatarButton>().ForBuy = true;
                avatarButton.GetComponent<SelectAvatarButton>().GemReq = item.GemRequire;
                avatarButton.GetComponent<SelectAvatarButton>().socket = socket;
                avatarButton.GetComponent<SelectAvatarButton>().dialogManager = parentDialogManager;
            }

            index++;
        }

        // The panel width fits every button. For example, 10 avatars give a width of 1800.
        AvatarsPanel.GetComponent<RectTransform>().sizeDelta = new Vector2(avaterWidth * index, 243);


        //مرکزیت دادن به آواتارهای انتخاب شده
        if (selectedAvatarIndex != -1)
        {
            // Maps the selected index to a scroll position from 0 to 1. For example, index 5 of 11
            // avatars gives 5 / 10 = 0.5.
            float newValue = selectedAvatarIndex / (allAvatars.Length - 1f);
            avatarsScrollRect.horizontalNormalizedPosition = Mathf.Clamp(newValue, 0, 1);
        }
    }

    private void selectButton_Click(int id)
    {
        // The local avatar is only changed when the server call reports success.
        if (!socket.ChangePlayerAvatar(id))
        {
            //خطا: تغییر تنظیمات پروفایل به دلیل خرابی سرور امکانپذیر نیست
            MessaageManager.instance.Show(MessageId.ConnectionError);
            return;
        }

        SharedInfo.profileData.AvatarId = id;

        // Moves the highlight to the chosen avatar on every button.
        foreach (var item in avatarButtons)
        {
            item.GetComponent<SelectAvatarButton>().IsSelected = item.GetComponent<SelectAvatarButton>().AvatarId == id;
        }
    }
}
