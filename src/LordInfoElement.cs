/*
 * Drives one top-bar resource slot: an icon, an amount label, an optional extra label and a shop
 * button. SetCost picks the icon atlas and sprite for a RewardType, writes the amount, and decides
 * whether the shop button is shown. It also stores the type, and a shop button click later raises
 * OnShopRewardBuyEvent with it. Awake hooks the click listener and OnDestroy removes it, so the
 * element must survive until OnDestroy for the pair to balance.
 */
using UnityEngine;

public class LordInfoElement : MonoBehaviour
{
	[SerializeField] private UISprite		uiSprite;
	[SerializeField] private UILabel		uiValue;
	[SerializeField] private UILabel		uiAddedValue;
	[SerializeField] private UIButton		uiShopButton;

	/// <summary>
	/// Holds the type from the latest SetCost call and is passed to buy subscribers. It stays None
	/// until SetCost runs, so a click before that reports None.
	/// </summary>
	private RewardType	_curRewardType = RewardType.None;



	//-----------------------------------------------------------------------
	// Delegates
	//-----------------------------------------------------------------------
	public delegate void OnShopRewardBuyHandler(RewardType type);
	/// <summary>
	/// Raised from the shop button click with _curRewardType; the owning GUI subscribes to route
	/// purchases per slot.
	/// </summary>
	public event OnShopRewardBuyHandler OnShopRewardBuyEvent;


    //-----------------------------------------------------------------------
    // Properties
    //-----------------------------------------------------------------------
    public string value
    {
        // Strips commas so the displayed amount can be parsed as a number, e.g. "1,200" becomes
        // "1200" (UpdateDataGUI relies on this with int.Parse).
        get { return uiValue.text.Replace(",", string.Empty); }
    }

	public RewardType curRewardType
	{
		get 
		{
			return _curRewardType;
		}
	}

	//-----------------------------------------------------------------------
	// Built-in Unity methods
	//-----------------------------------------------------------------------
	void Awake()
	{
		// @ buttons
		UIEventListener.Get(uiShopButton.gameObject).onClick += OnBuyButtonsPressed;

		// uiAddedValue
		if(uiAddedValue != null)
			uiAddedValue.gameObject.SetActive( false );
	}

	/// <summary>
	/// Hides the extra label on every enable, because SetCost only ever turns it on and never off.
	/// </summary>
	void OnEnable()
	{
		// uiAddedValue
		if(uiAddedValue != null)
			uiAddedValue.gameObject.SetActive( false );
	}

	void OnDisable()
	{
	}

	void Start()
	{
	}

	void OnDestroy()
	{
		// @ buttons
		if(uiShopButton != null)
			UIEventListener.Get(uiShopButton.gameObject).onClick -= OnBuyButtonsPressed;
	}

	/// <summary>
	/// Integer variant: chooses the atlas for the type, sets the sprite and the formatted amount,
	/// shows addValue if valid, then sets the shop button. Calls without a valid addValue leave the
	/// extra label as it was.
	/// </summary>
	public void SetCost(RewardType type, int value, string addValue = "")
	{
		_curRewardType = type;

		switch(type)
		{
			// The event coin icon comes from an atlas named by the current event sprite, so it
			// follows whichever event EventManager reports.
			case RewardType.CoinEvent:															// CoinEvent
				uiSprite.atlas = AtlasManager.GetAtlasAsAtalsTableSprite(EventManager.instance.coinEventSprite, string.Empty);
				break;

				
				// 1depth.CommonIcon2
			case RewardType.Diamond:
			case RewardType.PerpectDivert:
			case RewardType.Divert1Grade:
			case RewardType.Divert2Grade:
			case RewardType.Divert3Grade:
			case RewardType.Divert4Grade:
			case RewardType.Divert5Grade:
			case RewardType.SoulStone:
			case RewardType.SoulGearChangePiece:
			case RewardType.SoulGearChange:
			case RewardType.SoulGearChangeForMark:
				uiSprite.atlas = AtlasManager.GetAtlasSelf(AtlasType.CommonIcon2);
				break;

			// 2depth.LordInfoTopReward
			case RewardType.DefenseCoin1:
			case RewardType.DefenseCoin2:
			case RewardType.DefenseCoin3:
			case RewardType.SweepItem:
			case RewardType.CapsuleKey:
			case RewardType.CostumeVoucher:
			case RewardType.BingoTicket:
			case RewardType.WorldBossCoin:
			case RewardType.WorldBossTube:
				// These types each resolve their own atlas from the reward type rather than a
				// fixed shared atlas.
				uiSprite.atlas = AtlasManager.GetAtlasRewardType(type);
				break;

			// Any type not listed above falls back to the LordInfoTopReward atlas.
			default:
				uiSprite.atlas = AtlasManager.GetAtlasSelf(AtlasType.LordInfoTopReward);		// LordInfoTopReward
				break;
		}
		// The sprite name is set after the atlas so it is looked up in the atlas just chosen.
		uiSprite.spriteName = SpriteManager.GetRewardType(type);
		// 숫자에 콤마 추가하기
		uiValue.text = string.Format(StringTableManager.GetString(UIText.StatInteger), value);

		// Only a valid addValue shows the extra label; an empty default keeps the current
		// visibility.
		if(Global.IsValidValue(addValue) == true)
		{
			uiAddedValue.text = addValue;
			uiAddedValue.gameObject.SetActive(true);
		}

		// 상점 버튼은 길드 방문자가 아닌 경우에만 추가
		if( GUIManager.instance.visitMode == VisitMode.None ) 
		{
            // In normal (non-visit) mode these types get no shop button; every other type shows
            // one, e.g. Stamina shows it while Diamond hides it.
            if (type == RewardType.FriendshipPoint || type == RewardType.DimensionStaminaPoint || type == RewardType.ManaStone || type == RewardType.Coin || type == RewardType.HonorCoin || type == RewardType.PerpectGene
                || type == RewardType.CoinEvent || type == RewardType.Diamond || type == RewardType.PerpectDivert 
                || type == RewardType.Divert1Grade || type == RewardType.Divert2Grade || type == RewardType.Divert3Grade || type == RewardType.Divert4Grade || type == RewardType.Divert5Grade 
				|| type == RewardType.SoulStone || type == RewardType.SoulGearChangePiece || type == RewardType.SoulGearChange || type == RewardType.SoulGearChangeForMark
                || type == RewardType.DefenseCoin1 || type == RewardType.DefenseCoin2 || type == RewardType.DefenseCoin3 || type == RewardType.CostumeVoucher
				|| type == RewardType.BingoTicket || type == RewardType.WorldBossCoin || type == RewardType.SweepItem )
				{
				uiShopButton.gameObject.SetActive(false);
			}
			else
			{
				uiShopButton.gameObject.SetActive(true);
			}
		}
		// 길드 방문자인 경우
		else
		{
			uiShopButton.gameObject.SetActive(false);
		}

		// @ 길드 방문자인 경우 상점 기능을 수행 할 수 없다
		GuildUserType userType = GuildSystemManager.instance.guilduserinfo.userType;
		// Runs after the visit-mode branch and can only hide, so a guild VisitMember never sees
		// the shop button even in VisitMode.None.
		if(userType == GuildUserType.VisitMember )
		{
			uiShopButton.gameObject.SetActive(false);
		}
	}

	// RewardType을 통해 이미지를 불러오는 것이 아닌 string 으로 이미지를 불러 올 때 사용
	public void SetCost(RewardType type, string value, string addValue = "")
	{
		// String variant: the text is shown as given with no number formatting. Its atlas and
		// shop-button lists are shorter than the integer variant's. WorldBossTube uses CommonIcon2
		// here, and only three types hide the button.
		_curRewardType = type;

		switch(type)
		{
		case RewardType.CoinEvent:															// CoinEvent
			uiSprite.atlas = AtlasManager.GetAtlasAsAtalsTableSprite(EventManager.instance.coinEventSprite, string.Empty);
			break;

		// 1depth.CommonIcon2
		case RewardType.Diamond:
		case RewardType.PerpectDivert:
		case RewardType.Divert1Grade:
		case RewardType.Divert2Grade:
		case RewardType.Divert3Grade:
		case RewardType.Divert4Grade:
		case RewardType.Divert5Grade:
		case RewardType.WorldBossTube:
			uiSprite.atlas = AtlasManager.GetAtlasSelf(AtlasType.CommonIcon2);
			break;

		default:
			uiSprite.atlas = AtlasManager.GetAtlasSelf(AtlasType.LordInfoTopReward);		// LordInfoTopReward
			break;
		}
		uiSprite.spriteName = SpriteManager.GetRewardType(type);
		// Shown verbatim, so the value property only strips commas already present in this string.
		uiValue.text = value;

		if(Global.IsValidValue(addValue) == true)
		{
			uiAddedValue.text = addValue;
			uiAddedValue.gameObject.SetActive(true);
		}

		// 상점 버튼은 길드 방문자가 아닌 경우에만 추가
		if( GUIManager.instance.visitMode == VisitMode.None ) 
		{
			// In non-visit mode only these three types hide the shop button; all others, including
			// Diamond, show it here.
			if(type == RewardType.FriendshipPoint || type == RewardType.DimensionStaminaPoint ||
				type == RewardType.WorldBossTube)
				{
				uiShopButton.gameObject.SetActive(false);
			}
			else
			{
				uiShopButton.gameObject.SetActive(true);
			}
		}
		// 길드 방문자인 경우
		else
		{
			uiShopButton.gameObject.SetActive(false);
		}

		// @ 길드 방문자인 경우 상점 기능을 수행 할 수 없다
		GuildUserType userType = GuildSystemManager.instance.guilduserinfo.userType;
		if(userType == GuildUserType.VisitMember )
		{
			uiShopButton.gameObject.SetActive(false);
		}
	}

	void ShowLongOn()
	{
		if(uiAddedValue != null)
			uiAddedValue.gameObject.SetActive(true);
	}

	/// <summary>
	/// Turns the extra label off only when it is currently active itself.
	/// </summary>
	public void ShowLongOff()
	{
		if(uiAddedValue != null && uiAddedValue.gameObject.activeSelf == true)
			uiAddedValue.gameObject.SetActive(false);
	}


	//-----------------------------------------------------------------------
	// Event Handler
	//-----------------------------------------------------------------------
	void OnBuyButtonsPressed(GameObject go)
	{
		// No subscriber means the click does nothing.
		if(OnShopRewardBuyEvent != null)
			OnShopRewardBuyEvent(_curRewardType);
	}
}
