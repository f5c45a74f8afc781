/*
 * Drives one player's in-battle panel: name, avatar, health bar with text, earned stars and a chat
 * or profile button. Init sets everything up and starts health at 0. After that, callers assign
 * Health and Update eases the displayed bar toward it over several frames. ShowStar staggers the
 * star animations through a coroutine, and ShowMessage forwards to the message controller.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.EventSystems;

public class HealthBarController : MonoBehaviour
{
	public Image AvatarImage;
	public Image HealthBarImage;
	public Text HealthText;
	public Text PlayerNameText;

	public ListOfSprites Avatars;

	public GameObject Star1;
	public GameObject Star2;
	public GameObject Star3;

	public int maxHealth;


	public bool ShowPercentage = true;

	private int _health;
	public int Health
	{
		get { return _health; }
		set
		{
			// Values below 0 or above maxHealth are ignored rather than clamped, so Health keeps
			// its previous value; Init must set maxHealth first.
			if (value != _health)
			{
				if (value >= 0 && value <= maxHealth)
					_health = value;
			}
		}
	}

	/// <summary>
	/// Starts at -1 so the first Update differs from any valid health and draws the bar.
	/// </summary>
	private float displayedValue = -1;
	public float LerpTime = 0.05f;

	public System.Action<int> ClickChat;

	public Button AvatarButton;



	public string PlayerId;
	public InBattleMessageController messageController;

	public Sprite GuestSprite;

	public GameObject opponentStar1On;
	public GameObject opponentStar1Off;
	public GameObject opponentStar2On;
	public GameObject opponentStar2Off;
	public GameObject opponentStar3On;
	public Sprite redHealthBarImage;
	private C_PlayerState playerState;

	public SFXManager sfxManager;

	public ChatDialogController chatDialogController;

	public BattleProfileController battleProfileController;

	public GameObject chatIcon;

	private float vel;

	/// <summary>
	/// An avatar below 0 selects GuestSprite. For bots, the avatar button shows the profile while
	/// it is held, through PointerDown and PointerUp entries added to an EventTrigger that must
	/// already be on the button; for players, a click toggles chat. Any exception is logged and
	/// leaves the rest of the setup undone.
	/// </summary>
	public void Init(string DisplayName, int MaxHealth, int avatar, bool isBot, string _PlayerId, bool redBar,C_PlayerState plyState)
	{
		
		try
		{
			battleProfileController.Init(plyState, avatar >= 0 ? Avatars.sprites[avatar] : GuestSprite);
			playerState = plyState;
			if (redBar)
				HealthBarImage.sprite = redHealthBarImage;

			chatIcon.SetActive(!isBot);
			chatDialogController.Click = chat_Click;
			PlayerId = _PlayerId;
			this.maxHealth = MaxHealth;
			// Health starts at 0, so the bar first appears empty and Update then animates it up to
			// the value assigned later.
			this._health = 0;
		PlayerNameText.text = DisplayName.Trim();
			if (avatar >= 0)
				this.AvatarImage.sprite = Avatars.sprites[avatar];
			else
				this.AvatarImage.sprite = GuestSprite;

			HealthBarImage.fillAmount = (float)_health / (float)maxHealth;
			this.HealthText.text = (((float) _health/ (float) maxHealth) * 100).ToString("000.0") + "%";

			if (isBot)
			{
				AvatarButton.onClick.AddListener(Profile_Click);

				var trigger = AvatarButton.GetComponent<EventTrigger>();
				var pointerDownTrigger = new EventTrigger.TriggerEvent();

				pointerDownTrigger.AddListener((eventData) => { AvatarButton_OnPointerDown(); });
				var entryDown = new EventTrigger.Entry { callback = pointerDownTrigger, eventID = EventTriggerType.PointerDown };
				trigger.triggers.Add(entryDown);

				var pointerUpTrigger = new EventTrigger.TriggerEvent();

				pointerUpTrigger.AddListener((eventData) => { AvatarButton_OnPointerUp(); });
				var entry = new EventTrigger.Entry { callback = pointerUpTrigger, eventID = EventTriggerType.PointerUp };
				trigger.triggers.Add(entry);
			}
			else
				{
				AvatarButton.onClick.AddListener(Chat_Click);
			}
		}
		catch (System.Exception err)
		{
			Debug.Log("Error in HealthbarController: " + err.Message + "\n\r" + err.StackTrace + "\n\r" + err.InnerException);
		}
	}


	void AvatarButton_OnPointerDown()
	{
		battleProfileController.Show();
	}

	void AvatarButton_OnPointerUp()
	{
		battleProfileController.Hide();
	}

	void chat_Click(int index)
	{
		if (ClickChat != null)
			ClickChat(index);
	}

	void Profile_Click()
	{
	}

	void Chat_Click()
	{
		// The chat panel only toggles when a listener is attached to ClickChat.
		if (ClickChat != null)
		{
			chatDialogController.Toggle();
		}
	}

	public void ShowStar(bool _50, bool _win, bool _perfect,bool playSound)
	{
		// Stars that are already active are skipped, and each newly shown star starts 0.3 s after
		// the previous one: with only _win and _perfect set, star 2 starts at once and star 3
		// after 0.3 s.
		float dist = 0.3f;
		float delay = -dist;
		if (_50 && !Star1.active)
		{
			delay += dist;
			StartCoroutine(_showStar(1,delay, playSound));
		}

		if (_win && !Star2.active)
		{
			delay += dist;
			StartCoroutine(_showStar(2,delay, playSound));
		}

		if (_perfect && !Star3.active)
		{
			delay += dist;
			StartCoroutine(_showStar(3,delay, playSound));
		}
	}

	IEnumerator _showStar(int starNumber,float delay,bool playSound)
	{
		yield return new WaitForSeconds(delay);
		if (playSound && sfxManager != null)
		{
			sfxManager.Play("gearget", SFXType.UI);
		}

		// Showing a star also swaps the matching opponent markers; star 3 has only an On marker to
		// hide.
		if (starNumber == 1)
		{
			Star1.SetActive(true);
			Star1.GetComponent<Animator>().SetInteger("StarNumber", 1);
			if (opponentStar1Off != null)
				opponentStar1Off.active = true;
			if (opponentStar1On != null)
				opponentStar1On.active = false;
		}

		if (starNumber == 2)
		{
			Star2.SetActive(true);
			Star2.GetComponent<Animator>().SetInteger("StarNumber", 2);
			if (opponentStar2Off != null)
				opponentStar2Off.active = true;
			if (opponentStar2On != null)
				opponentStar2On.active = false;
		}

		if (starNumber == 3)
		{
			Star3.SetActive(true);
			Star3.GetComponent<Animator>().SetInteger("StarNumber", 3);
			if (opponentStar3On != null)
				opponentStar3On.active = false;
		}
	}

	void Update()
	{
		float min = 0;
		// The health is clamped to 0..maxHealth before easing.
		float value = this._health;

		if (value < min)
			value = min;
		else if (value > maxHealth)
			value = maxHealth;

		if (displayedValue != value)
		{
			// Each frame closes LerpTime of the remaining gap, then snaps to the target once
			// within 2: with 0 displayed, a target of 100 and LerpTime 0.05, the first frame gives
			// 5 and the next 9.75.
			this.displayedValue = Mathf.Lerp(this.displayedValue, value, LerpTime);
			if (Mathf.Abs(displayedValue - value) <= 2)
			{
				this.displayedValue = value;
			}
		}


		float newFillAmount = (displayedValue - min) / (maxHealth - min);

		// The fill and text are rewritten only when the fraction changes, and fa caches the last
		// fraction.
		if (fa != newFillAmount)
		{
			HealthBarImage.fillAmount = newFillAmount;
			fa = newFillAmount;
			string s = "";
			// Without percentage, the text is the whole health number; otherwise it shows one
			// decimal place, so 45 of 120 reads "37.5%".
			if (!ShowPercentage)
				s = ((int)displayedValue).ToString();
			else
				s = ((displayedValue / maxHealth) * 100).ToString("0.0") + "%";
			HealthText.text = s;
			txt = s;
		}
	}

	private string txt = "";
	private float fa = -1;

	internal void ShowMessage(int msgId)
	{
		messageController.Show(msgId);
	}
}
