/*
 * Builds and plays the display for rewards claimed from several achievements at once.
 * SetRewardList turns each entry of the server result into a RewardIcon placed under the scroll
 * view, then adds any extra game rewards. It pads the grid with empty slots, lays the icons out
 * five per row and starts PlayRewardDirection to reveal them. The rewardIcons list is shared by
 * these steps and is emptied when the window is disabled or destroyed. The OK button or the popup
 * action closes the window and hands off to the reward direction manager, which keeps InputBreaker
 * open until it finishes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AchievementAllRewardGUI : WindowGUI
{
	[SerializeField]
	private UILabel titleLabel;
	[SerializeField]
	private UILabel explainLabel;
	[SerializeField]
	private UIButton[] OKButton;

	[SerializeField]
	private UIScrollView rewardScollView;

	[SerializeField]
	private Vector2 scrollItemSize;

	[SerializeField]
	private float effectOffsetTime;
	[SerializeField]
	private int rewardIconCount;

    [SerializeField]
    private GameObject uiMailRewardMessageObject;
    [SerializeField]
    private UILabel uiMailRewardMessageLabel;

	/// <summary>
	/// Icons are laid out five per row, and at least three rows (fifteen slots) are always filled,
	/// so the reveal coroutine can index the first ten entries.
	/// </summary>
	private const int VisibleIconColumn = 5;
	private const int VisibleIconRow = 3;

	/// <summary>
	/// Every created icon, real or empty slot, in creation order; the list index decides the grid
	/// cell.
	/// </summary>
	private List<RewardIcon> rewardIcons = new List<RewardIcon>();

	protected override void Awake()
	{
		titleLabel.text = StringTableManager.GetString( UIText.AchievementRewardTitle );
		explainLabel.text = StringTableManager.GetString(UIText.AchievementAllExplain );
        uiMailRewardMessageLabel.text = StringTableManager.GetStringAtValue(103952);

		// One localized caption is fetched once and applied to every OK button.
		string okString = StringTableManager.GetString( UIText.OK );
		for( int index = 0; index < OKButton.Length; index++ )
		{
			OKButton[ index ].titleText = okString;
		}
	}

	protected override void OnEnable()
	{
		SoundManager.PlayTouchSound( UITouchSoundType.Popup );
        uiMailRewardMessageObject.SetActive(false);

		// Registers OnClickOKButton as the popup action with InputController; OnDisable removes it
		// again, so each enable is paired with one removal.
		InputController.instance.PushPopup( OnClickOKButton, false );
		for( int index = 0; index < OKButton.Length; index++ )
		{
			UIEventListener.Get( OKButton[ index ].gameObject ).onClick += OnClickOKButton;
		}
	}

	protected override void OnDisable()
	{
		// Icons are destroyed whenever the window hides, so each opening starts from an empty list
		// before SetRewardList fills it.
		ClearRewardIcons();
		StopAllCoroutines();

		// Stopping the reveal coroutine midway would skip its own CloseWindow call, so
		// InputBreaker is closed here as well.
		GUIManager.instance.CloseWindow(WindowType.InputBreaker); 

		// The null checks cover teardown, when the controller or the buttons may already be gone.
		if( InputController.instance != null )
		{
			InputController.instance.RemoveAtPopupAction( OnClickOKButton );
		}

		for( int index = 0; index < OKButton.Length; index++ )
		{
			if( OKButton[ index ] != null )
				UIEventListener.Get( OKButton[ index ].gameObject ).onClick -= OnClickOKButton;
		}
	}

	private void OnDestroy()
	{
		ClearRewardIcons();
	}

	// 업적 보상 리스트 셋팅	
	public void SetRewardList(List<string> achievementCodeList, Result_REQ_REWARD_ACHIEVE_ALL rewardAchieveAll)
	{
		// Monster and equipment details come in separate lists; these counters pair the n-th view
		// entry that names a monster (or equipment) with the n-th element of that list.
		int monsterIndex = 0;
		int equipmentIndex = 0;

		// 모든 보상을 리스트에 셋팅한다.
		for ( int index = 0; index < rewardAchieveAll.view_list.Count; index++ )
		{
			// One view entry can yield several icons: one per nonzero currency field plus any
			// monster, equipment, gene or item, in this fixed order.
			AchievementAllView allView = rewardAchieveAll.view_list[ index ];

			if( allView.reward_jewelry > 0 )
			{
				SetRewardIcon( RewardType.RedRuby, allView.reward_jewelry, -1, -1 );
			}
			if( allView.reward_gold > 0 )
			{
				SetRewardIcon( RewardType.Gold, allView.reward_gold, -1, -1 );
			}
			if( allView.reward_manastone > 0 )
			{
				SetRewardIcon( RewardType.ManaStone, allView.reward_manastone, -1, -1 );
			}

			if( allView.reward_friendship_point > 0 )
			{ 
				SetRewardIcon( RewardType.FriendshipPoint, allView.reward_friendship_point, -1, -1 );
			}

			if( allView.reward_stamina > 0 )
			{
				SetRewardIcon( RewardType.Stamina, allView.reward_stamina, -1, -1 );
			}

			if( allView.reward_lordexp > 0 )
			{
				SetRewardIcon( RewardType.LordEXP, allView.reward_lordexp, -1, -1 );
			}

			// 몬스터
			if ( allView.reward_monster != null && rewardAchieveAll.reward_monsters != null )
			{
				// If the detail list has run out, the monster is skipped rather than shown without
				// its instance id and level.
				if (rewardAchieveAll.reward_monsters.Count > monsterIndex)
				{
					int intMonsterId = DataFunc.ConvertHexU32(allView.reward_monster);
					SetRewardIcon(RewardType.Monster, intMonsterId, rewardAchieveAll.reward_monsters[monsterIndex].mon_idx, rewardAchieveAll.reward_monsters[monsterIndex].mon_level);
					monsterIndex++;
				}
			}

			// 장비
			if ( allView.reward_equipment != null && rewardAchieveAll.reward_equipments != null )
			{
				if (rewardAchieveAll.reward_equipments.Count > equipmentIndex)
				{
					int intEquipmentId = DataFunc.ConvertHexU32(allView.reward_equipment);
					SetRewardIcon(RewardType.Equipment, intEquipmentId, rewardAchieveAll.reward_equipments[equipmentIndex].equip_idx);
					equipmentIndex++;
				}
			}

			// 유전자
			if ( allView.reward_genes != null )
			{
				// Gene and item counts come from the achievement's table data, so
				// achievementCodeList must line up index for index with view_list; the hex code is
				// parsed back into the managed id used for the lookup, and no icon is made if the
				// data is missing.
				int intAchievementCode = DataFunc.ConvertHexU32( achievementCodeList[ index ] );
				AchieveData achievementData = AchieveDataManager.instance.GetDataByManagedAchievementId( intAchievementCode );
				if ( achievementData != null )
				{
					int id = DataFunc.ConvertHexU32(allView.reward_genes);
					SetRewardIcon( RewardType.Gene, id, -1, achievementData.resourceCount );
				}
			}

			// 아이템
			if ( allView.reward_item != null )
			{
				int intAchievementCode = DataFunc.ConvertHexU32( achievementCodeList[ index ] );
				AchieveData achievementData = AchieveDataManager.instance.GetDataByManagedAchievementId( intAchievementCode );

				if ( achievementData != null )
				{
					int id = DataFunc.ConvertHexU32(allView.reward_item);
					SetRewardIcon( RewardType.Item, id, -1, achievementData.resourceCount );
				}
			}
		}

		// Extra game rewards are appended after all achievement rewards, and if there are any, the
		// mail reward message that OnEnable hid is turned on.
		if( rewardAchieveAll.game_reward != null )
		{
			foreach( RewardObject gameReward in rewardAchieveAll.game_reward )
			{
				SetRewardIcon( EnumFunctions.instance.GetRewardType( gameReward.reward_type ), DataFunc.ConverHexToDec( DataFunc.ConvertU32( gameReward.code ) ), -1, gameReward.count );
			}
            
            if(rewardAchieveAll.game_reward.Count > 0)
            {
                uiMailRewardMessageObject.SetActive(true);
            }
		}

		// 리스트에서 현재 보상 갯수가 지정된 갯수보다 적을 경우 빈 슬롯을 채운다.
		int maxRewardSlotCount = VisibleIconColumn * VisibleIconRow;
		// Fewer than 15 icons are padded up to 15 (three full rows); for example, 6 icons get 9
		// empty slots.
		if ( maxRewardSlotCount > rewardIcons.Count )
		{
			SetRewardEmptySlot( maxRewardSlotCount - rewardIcons.Count );
		}
        else
        {
            // Otherwise the last row is padded: 17 icons give 17 % 5 = 2, so 3 empty slots bring
            // the total to 20.
            int emptySlotCount = VisibleIconColumn - rewardIcons.Count % VisibleIconColumn;
            SetRewardEmptySlot(emptySlotCount);
        }
		// 스크롤 뷰를 리셋 시키면서 아이콘들의 위치도 정리.

		Vector3 nextPosition = Vector3.zero;
		for( int index = 0; index < rewardIcons.Count; index++ )
		{
			RewardIcon rewardIcon = rewardIcons[ index ];
			rewardIcon.uiRewardIcon.BoxColliderOnOFF( true );

			// The column comes from index % 5 and the row from index / 5, with rows running
			// downward; index 7 lands at x = 2 * scrollItemSize.x, y = -1 * scrollItemSize.y.
			nextPosition.x = scrollItemSize.x * ( index % VisibleIconColumn );
			nextPosition.y = -scrollItemSize.y * ( index / VisibleIconColumn );

			rewardIcon.transform.localPosition = nextPosition;
		}

		// Reset after every icon has been positioned, so the scroll view measures the final
		// content.
		rewardScollView.ResetPosition();

		StartCoroutine(PlayRewardDirection());
	}

	IEnumerator PlayRewardDirection()
	{
        // InputBreaker stays open for the whole reveal and is closed at the end, or in OnDisable
        // if the window hides first.
        GUIManager.instance.OpenWindow(WindowType.InputBreaker);

		int index = 0;
		// Only the first two rows are animated: column j covers index j and the index just below
		// it, j + 5. Empty slots (type None) are left as they are.
		for (int j = 0; j < 5; j++)
		{
			index = j;
			if (rewardIcons[index].curType != RewardType.None)
			{
				// Icons are hidden and their background shown before any reveal starts.
				rewardIcons[index].ShowIcons(false);
				rewardIcons[index].backgroundImage.SetActive(true);
			}
			index += 5;
			if (rewardIcons[index].curType != RewardType.None)
			{
				rewardIcons[index].ShowIcons(false);
				rewardIcons[index].backgroundImage.SetActive(true);
			}
		}

		// Only the first icon revealed plays the sound; later ones in the same pass stay silent.
		bool isPlaySound = true;
		for (int j = 0; j < 5; j++)
		{
			index = j;
			if (rewardIcons[index].curType != RewardType.None)
			{
				rewardIcons[index].ShowIconWithEffect(EffectId.RewardIconEffectSmall, true, isPlaySound);
				rewardIcons[index].backgroundImage.SetActive(false);
				isPlaySound = false;
			}
			index += 5;
			if (rewardIcons[index].curType != RewardType.None)
			{
				rewardIcons[index].ShowIconWithEffect(EffectId.RewardIconEffectSmall, true, isPlaySound);
				rewardIcons[index].backgroundImage.SetActive(false);
				isPlaySound = false;
			}
			// There is one wait per column, so columns appear left to right, effectOffsetTime
			// apart, with both rows of a column together.
			yield return new WaitForSeconds(effectOffsetTime);
		}

        GUIManager.instance.CloseWindow(WindowType.InputBreaker);
	}

	// 리워드 셋팅
	private void SetRewardIcon( RewardType rewardType, int rewardValue, long rewardInstanceId = -1, int rewardValue2 = -1 )
	{
		// Icons are cloned from the shared prefab held by the WidgetGUIPrefabs window and added to
		// rewardIcons by CreateRewardIcon; only then does the type decide how the icon is drawn.
		WidgetGUIPrefabs widget = GUIManager.instance.GetWindow( WindowType.WidgetGUIPrefabs ) as WidgetGUIPrefabs;
		RewardIcon rewardPrefab = widget.rewardIconPrefab;
		Transform parentTransform = rewardScollView.transform;
		Transform originTransform = rewardPrefab.transform;

		RewardIcon rewardIcon = CreateRewardIcon( rewardPrefab, parentTransform, originTransform );
		// Equipment, rune and monster icons carry an instance id and open a detail popup without
		// inventory actions when tapped.
		if( rewardType == RewardType.Equipment || rewardType == RewardType.Rune || rewardType == RewardType.Monster )
		{
			if( rewardType == RewardType.Equipment )
			{
				rewardIcon.ShowIconAsEquipment(rewardValue, true, rewardInstanceId );
			}
			else if( rewardType == RewardType.Monster )
			{
				rewardIcon.ShowIconAsMonster(rewardValue, true, rewardInstanceId, rewardValue2);
			}
			else if( rewardType == RewardType.Rune )
			{
				rewardIcon.ShowIconAsRune(rewardValue, true, rewardInstanceId);
			}
		
			rewardIcon.isEnableDetailPopup = true;
			if( rewardType == RewardType.Equipment )
			{
				rewardIcon.inventorySelectModeType = InventorySelectModeType.DetailInfoWithoutFunction;
			}
			else if( rewardType == RewardType.Monster )
			{
				rewardIcon.inventorySelectModeType = InventorySelectModeType.DetailInfoWithoutFunction;
			}
			else if( rewardType == RewardType.Rune )
			{
				rewardIcon.inventorySelectModeType = InventorySelectModeType.DetailInfoWithoutFunction;
			}
		}
		else if( rewardType == RewardType.Item )
		{
			// For items and genes, rewardValue is the table id and rewardValue2 is the count.
			Item item = ItemManager.GetItem( rewardValue );
			rewardIcon.ShowIconAsItem( item, rewardValue2 );
		}
		else if( rewardType == RewardType.Gene )
		{
			GeneData geneData = GeneDataManager.instance.GetGeneData( rewardValue );
			rewardIcon.ShowIconAsGene( geneData, rewardValue2 );
		}
		else if( rewardType == RewardType.Gacha )
		{
			// Type에 맞추어서 표시해 줭
			rewardIcon.ShowIconAsGacha( rewardType, rewardValue, rewardValue2 );
		}

		// Currency-like types, and None, are drawn as a cost with rewardValue as the amount; none
		// of these types appear in the branches above, so no icon is drawn twice.
		if( rewardType == RewardType.RedRuby || rewardType == RewardType.Gold || rewardType == RewardType.Coin || rewardType == RewardType.FriendshipPoint ||
			rewardType == RewardType.None || rewardType == RewardType.ManaStone || rewardType == RewardType.Stamina || rewardType == RewardType.LordEXP)
		{
			rewardIcon.ShowIconAsCost( rewardType, rewardValue );
		}
	}

	private void SetRewardEmptySlot(int slotCount)
	{
		WidgetGUIPrefabs widget = GUIManager.instance.GetWindow( WindowType.WidgetGUIPrefabs ) as WidgetGUIPrefabs;
		RewardIcon rewardPrefab = widget.rewardIconPrefab;
		Transform parentTransform = rewardScollView.transform;
		Transform originTransform = rewardPrefab.transform;

		for (int i = 0; i < slotCount; ++i)
		{
			RewardIcon rewardIcon = CreateRewardIcon( rewardPrefab, parentTransform, originTransform );
			rewardIcon.ShowIconEmpty();

			// Empty slots also show the goods background; the cast expects the prefab's
			// uiRewardIcon to be a PortraitIconAsItem.
			PortraitIconAsItem rewardIconAsItem = rewardIcon.uiRewardIcon as PortraitIconAsItem;
            rewardIconAsItem.ShowGoodsBackground(true);
		}
	}

	private RewardIcon CreateRewardIcon( RewardIcon rewardIconPrefab, Transform parent, Transform origin )
	{
		RewardIcon rewardIcon = Instantiate( rewardIconPrefab ) as RewardIcon;
		UtilFunc.SetTransform( rewardIcon.gameObject, parent, origin );
		// The scale is set after the transform is applied, so every icon, empty slots included, is
		// drawn at 85 percent.
		rewardIcon.transform.localScale = new Vector3( 0.85f, 0.85f, 1.0f );
		rewardIcon.gameObject.SetActive( true );

		rewardIcons.Add( rewardIcon );
		return rewardIcon;
	}

	private void ClearRewardIcons()
	{
		// The null check skips icons that were already destroyed before this runs.
		for( int index = 0; index < rewardIcons.Count; index++ )
		{
			if ( rewardIcons[ index ] != null )
			{
				UtilFunc.Destroy( rewardIcons[index].gameObject );
			}
		}

		rewardIcons.Clear();
	}

	private void OnClickOKButton( GameObject go )
	{
		SoundManager.PlayTouchSound( UITouchSoundType.ButtonOK );

		// Closing first runs OnDisable, which closes InputBreaker, so it is opened again right
		// after to keep input blocked during the reward direction.
		GUIManager.instance.CloseWindow( WindowType.AchievementAllReward );

        GUIManager.instance.OpenWindow(WindowType.InputBreaker);

		RewardDirectGUIManager rewardDirectManager = GUIManager.instance.rewardManager;
		// The handler unsubscribes itself when called, so each click adds one subscription that
		// lasts for one direction.
		rewardDirectManager.OnCompleteRewardDirectEvent += OnCompleteRewardDirection;
		rewardDirectManager.PlayDirection( false );
	}

	void OnCompleteRewardDirection()
	{
		// Unsubscribing before closing keeps a later direction from closing InputBreaker through
		// this window.
		GUIManager.instance.rewardManager.OnCompleteRewardDirectEvent -= OnCompleteRewardDirection;
		
		GUIManager.instance.CloseWindow(WindowType.InputBreaker); 
	}
}
