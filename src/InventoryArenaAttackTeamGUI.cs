/*
 * Runs the arena team-editing inventory. It lists the current week's arena creatures, lets the
 * player move them into a team list, and keeps the selection marks and list order in step with
 * that team. Init picks a team manager by inventory kind and hands it to the team list. It then
 * runs the base Init, marks the current members and sorts. Team-list events, scroll drags, the
 * lord-info back and home buttons, and the phone back button all go through shared handlers that
 * re-sync selectedItems and redraw. Leaving with an unchanged team exits at once; otherwise the
 * team list's save prompt runs first, and isClickedHome records which exit to resume.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class InventoryArenaAttackTeamGUI : InventoryBaseGUI
{
        /// <summary>
        /// Added to panelDepth so that both icon scroll views draw above this window's own panel.
        /// </summary>
        private const int plusPanelDetpth = 10;

        [SerializeField]
		private ArenaAttackTeamListGUIInInventory uiAttackTeamList;
        [SerializeField]
        private ComboBox sortPopup;
        [SerializeField]
        private List<UISprite> uiBGSprites = new List<UISprite>();
		[SerializeField]
		private UIScrollView2 _uiItemSlotLine2Parent;
		[SerializeField]
		private UILabel uiTeamTitle;
        /// <summary>
        /// Team source picked in Init. Sort, ShowAttackTeam and the selection handlers read its
        /// member counts, so Init must have assigned it before any of them run.
        /// </summary>
        private TeamManager attackTeamManager = null;
		private InventoryCreatureSortType sortType;
		/// <summary>
		/// Stored by SetBackMenu and reset to None on every Init.
		/// </summary>
		private AttackTeamTransferMenuType backMenuType;
		private int _panelDepth = -1;
		/// <summary>
		/// One show entry per creature kind from this week's arena table, rebuilt by
		/// InitByDataTable and reordered by Sort; entries for creatures the player does not own
		/// carry a null invenCreatureData.
		/// </summary>
		private List<InventoryCreatureShowData> items = new List<InventoryCreatureShowData>();
		/// <summary>
		/// Sort options in popup-button order, so a button index maps directly to an entry here.
		/// </summary>
		private InventoryCreatureSortType[] creatureSortType;
		
		/// <summary>
		/// Instance id of the creature last opened in hero detail by a long tap.
		/// </summary>
		private long selectForDetailInfo = -1L;
		/// <summary>
		/// True while an exit started from the home button, so OnRequestAttackTeamSave can replay
		/// the same exit after the save prompt.
		/// </summary>
		private bool isClickedHome = false;

		protected UIScrollView2 uiItemSlotLine2Parent
		{
			get
			{
				return _uiItemSlotLine2Parent;
			}
		}
		
		/// <summary>
		/// Reads the UIPanel depth only while the cached value is invalid, then keeps depth + 1;
		/// for example, a panel at depth 5 gives 6, and icon views are created at 16.
		/// </summary>
		private int panelDepth
		{
			get
			{
				if (Global.IsInvalidValue (_panelDepth)) 
				{
					_panelDepth = GetComponent<UIPanel> ().depth + 1;
				}
				
				return _panelDepth;
			}
		}
		
		protected override void Awake ()
		{
			creatureSortType = new InventoryCreatureSortType[]
			{
				InventoryCreatureSortType.Grade,
				InventoryCreatureSortType.Power,
				InventoryCreatureSortType.JobType,
			};				
			
			// Buttons are labelled in the same order as creatureSortType, which is what lets
			// GetSortType turn a button index back into a type.
			for (int i = 0; i < creatureSortType.Length; ++i) 
			{
				sortPopup.SetPopupButtonName (i, StringTableManager.GetString (creatureSortType [i]));
			}

			// Restores the saved sort; a saved type outside the three options selects button 0.
			sortType = GameConfig.instance.creatureSortType;
			sortPopup.SetSelectIndex (GetSortIndex (sortType));
            sortPopup.OnSelectPopupButtonEvent += OnSelectSortButton;

        }
        
        protected override void OnEnable ()
		{
			SetScrollViewType (1);

			uiAttackTeamList.OnUpdateAttackTeamEvent += OnUpdateAttackTeam;
			uiAttackTeamList.OnReturnAttackTeamEvent += OnReturnAttackTeam;
			uiAttackTeamList.OnCloseAttackTeamInventoryEvent += OnRequestAttackTeamSave;

			uiItemSlotParent.OnScrollDragEvent += OnScrollDragging;
			uiItemSlotParent.onDragFinished += OnScrollDragEnd;

			// When ResetPosition returns false, UpdateItemCallback is called instead, so the slots
			// are refreshed either way; the same pattern recurs below.
			bool isDone = uiItemSlotParent.ResetPosition ();
			if (!isDone) 
			{
				uiItemSlotParent.UpdateItemCallback ();
			}
			// Only the two-line view stays visible, matching SetScrollView(1) above.
			uiItemSlotParent.gameObject.SetActive (false);

			uiItemSlotLine2Parent.OnScrollDragEvent += OnScrollDragging;
			uiItemSlotLine2Parent.onDragFinished += OnScrollDragEnd;
			
			isDone = uiItemSlotLine2Parent.ResetPosition ();
			if (!isDone) 
			{
				uiItemSlotLine2Parent.UpdateItemCallback ();
			}
			
			uiItemSlotLine2Parent.gameObject.SetActive (true);

			uiTeamTitle.text = StringTableManager.GetString(UIText.ArenaTeamName);

			// Opens the lord-info bar as this menu's header and routes its close and home buttons
			// here; OnDisable closes it and removes both handlers.
			LordInfoGUI lordInfoGUI = GUIManager.instance.GetWindow (WindowType.LordInfo) as LordInfoGUI;
			lordInfoGUI.OpenWindow ();
			lordInfoGUI.InitAsMenu (MenuType.InventoryAttackTeam);
			lordInfoGUI.AddOnCloseButtonInLordInfoEvent(OnBackMenu);
			lordInfoGUI.OnHomeButtonInLordInfoEvent += OnHomeButtonsPressed;
		}
		
		protected override void OnDisable ()
		{
			// Null checks cover teardown, when these Unity objects may already be destroyed.
			if (uiAttackTeamList != null) 
			{
				uiAttackTeamList.OnUpdateAttackTeamEvent -= OnUpdateAttackTeam;
				uiAttackTeamList.OnReturnAttackTeamEvent -= OnReturnAttackTeam;
				uiAttackTeamList.OnCloseAttackTeamInventoryEvent -= OnRequestAttackTeamSave;
			}
			
			if (uiItemSlotParent != null) 
			{
				uiItemSlotParent.OnScrollDragEvent -= OnScrollDragging;
				uiItemSlotParent.onDragFinished -= OnScrollDragEnd;
			}
			
			if (uiItemSlotLine2Parent != null) 
			{
				uiItemSlotLine2Parent.OnScrollDragEvent -= OnScrollDragging;
				uiItemSlotLine2Parent.onDragFinished -= OnScrollDragEnd;
			}
			
			// With no GUIManager left there is no lord-info window to close, so cleanup ends here.
			if (GUIManager.instance == null)
			{
				return;
			}
			
			LordInfoGUI lordInfoGUI = GUIManager.instance.GetWindow (WindowType.LordInfo) as LordInfoGUI;;		
			if (lordInfoGUI != null) {
				lordInfoGUI.CloseWindow ();
				lordInfoGUI.SubOnCloseButtonInLordInfoEvent(OnBackMenu);
				lordInfoGUI.OnHomeButtonInLordInfoEvent -= OnHomeButtonsPressed;
			}
		}

		protected override void Start ()
		{
			// These handlers live for the whole object lifetime (removed in OnDestroy), unlike the
			// enable/disable pairs, because the window is deactivated while hero detail is open
			// and must still hear the back event.
			EventGenerator.instance.OnAttackTeamBackEvent += OnBackHeroDetailMenu;
			EventGenerator.instance.OnPVPNetworkEvent += OnEventRegisterPVP;
		}

		protected override void OnDestroy ()
		{
			if (EventGenerator.instance != null)
			{
				EventGenerator.instance.OnAttackTeamBackEvent -= OnBackHeroDetailMenu;
				EventGenerator.instance.OnPVPNetworkEvent -= OnEventRegisterPVP;
			}

			sortPopup.OnSelectPopupButtonEvent -= OnSelectSortButton;
			
			DestroyItems ();
			
			if (items != null) 
			{
				items.Clear ();
			}
		}

		public override bool OpenWindow ()
		{
            // Opening rebuilds the hero-inventory "new" list, clears the new-hero notify and
            // registers the phone back button; CloseWindow removes that back handler.
            InventoryCreatureManager.instance.MakeNewOptainList(NewOptainCreatureTypes.HeroInventory);
            EventGenerator.instance.UpdateMenuNotify(MenuNotifyType.ShowNewHero, false);
			isClickedHome = false;

			if (InputController.instance != null)
			{
				InputController.instance.PushPopup (OnBackButtonPressedOnPhone, false);
			}

			return base.OpenWindow ();
		}
		
		public override bool CloseWindow ()
		{
			InitIllustAtlas ();
			
			if (InputController.instance != null)
			{
				InputController.instance.RemoveAtPopupAction (OnBackButtonPressedOnPhone);
			}
			
			return base.CloseWindow ();
		}

		public override void Init (InventoryKind kind, int selectCount)
		{
			switch (kind) 
			{
	            case InventoryKind.AttackTeam:
	                attackTeamManager = AttackTeamManager.instance;
	                break;

	            case InventoryKind.PVPTeam:
	                attackTeamManager = PVPManager.instance.myPVPTeam;
	                break;

                case InventoryKind.Dimension:
                    attackTeamManager = DimensionBreakManager.instance.myDimensionTeam;
                    break;

                case InventoryKind.PVPDefenseTeam:
                    attackTeamManager = PVPManager.instance.myPVPDefenseTeam;
                    break;
                case InventoryKind.ArcadeAttackTeam:
                    attackTeamManager = ArcadeDungeonManager.instance.myArcadeTeam;
                    break;
                default:
	                attackTeamManager = null;
	                break;
	        }

			// An unsupported kind leaves the manager null and skips all list setup.
			if (attackTeamManager == null)
			{
				return;
			}

	        // The team list must hold the manager before ShowAttackTeam reads member ids through
	        // it.
	        uiAttackTeamList.Init (attackTeamManager, kind);
	        uiAttackTeamList.UpdateInit ();

			backMenuType = AttackTeamTransferMenuType.None;
                        
			base.Init (kind, selectCount);

			ShowAttackTeam ();

			// Re-reads the saved sort so the order follows GameConfig even if it changed after
			// Awake.
			sortType = GameConfig.instance.creatureSortType;
			Sort ();
			
			if (uiInventoryCapacity != null)
			{
	            uiInventoryCapacity.text = string.Format ("({0}/{1})", 
	                InventoryCreatureManager.instance.count,
	                InventoryCreatureManager.instance.maxCount);
			}

			// Exactly one background shows: index 0 for AttackTeam and index 1 for every other
			// kind. For example, PVPTeam with three sprites shows only the second.
			for (int i = 0; i < uiBGSprites.Count; ++i)
			{
				int index = 0;

				if (kind != InventoryKind.AttackTeam)
				{
					index = 1;
				}

				uiBGSprites[i].gameObject.SetActive (i == index);
			}
		}

		public void SetBackMenu(AttackTeamTransferMenuType type)
		{
			backMenuType = type;
		}

		protected override void InitByDataTable ()
		{
			items.Clear ();

            int _currentWeekCount = ArenaTeamListManager.GetCurrentWeekCount();
            for (int i = 0; i < _currentWeekCount; ++i)
            {
                // Each week contributes two table entries, so three weeks give up to six
                // candidates before de-duplication.
                for (int j = 0; j < 2; ++j)
                {
                    CreatureData _data = CreatureDataManager.GetDataAtDataId(ArenaTeamListManager.GetCurrentWeekDataofIndex(i, j));
                    InventoryCreatureData _invenData = _data != null ? InventoryCreatureManager.instance.GetItemAsSameCreature(_data.creatureId) : null;
                    // Entries with no creature data are skipped, as are creatures whose kind is
                    // already listed, so items holds at most one creature per kind.
                    if (_data != null && GetContainMemberData(_data) == null)
                    {
                        InventoryCreatureShowData _showData = new InventoryCreatureShowData(_data, _invenData);
                        items.Add(_showData);
                    }
                }
            }
            // Fewer than four distinct creatures raises a warning, but the shorter list is still
            // used.
            if (items.Count < 4)
            {
                AlarmManager.instance.AlarmClientMessage(ClientMessage.ArenaNotEnoughCreature); 
            }
        }

        /// <summary>
        /// Linear search by creature kind that returns the first match; used both to de-duplicate
        /// and by Sort to find a member's entry.
        /// </summary>
        private InventoryCreatureShowData GetContainMemberData(CreatureData Data)
        {
            for (int i = 0; i < items.Count; ++i)
            {
                if (items[i].creatureData.GetKind() == Data.GetKind())
                {
                    return items[i];
                }
            }
            return null;
        }

		protected override void CreateIcons ()
		{
			// Both scroll views are sized to the item count and filled through
			// UpdateItemsAsDraggable.
			maxItemCount = items.Count;
			
			WidgetGUIPrefabs widgetPrefabs = GUIManager.instance.GetWindow (WindowType.WidgetGUIPrefabs) as WidgetGUIPrefabs;
			
			PortraitIconAsPlayerInven invenPortrait = widgetPrefabs.playerIconPrefab;
			uiItemSlotParent.Init (maxItemCount, UpdateItemsAsDraggable, invenPortrait.gameObject, panelDepth + plusPanelDetpth);

			PortraitIconAsPlayer prefab1Icon = widgetPrefabs.playerIconPrefab;
			prefab1Icon.UpdateDisplayAtInvenMode(false);
			// Two-line icons are drawn at 85% width and height, keeping the prefab's z scale.
			prefab1Icon.transform.localScale = new Vector3 (0.85f, 0.85f, prefab1Icon.transform.localScale.z);

			uiItemSlotLine2Parent.Init (maxItemCount, UpdateItemsAsDraggable, prefab1Icon.gameObject, panelDepth + plusPanelDetpth);
		}
		
		protected override void UpdateItemAtIndex (PortraitIconBase portrait, int index)
		{
			portrait.portraitIndex = index;

			// The slot pool can be larger than items, so slots past the end are hidden.
			if (index >= maxItemCount)
			{
				portrait.gameObject.SetActive (false);
			}
			else
			{
				UpdateItemAtData (portrait, items [index]);
			}
		}
		
		//instanceId 에 해당하는 InventoryDataBase 데이터 찾는 함수
		protected override InventoryDataBase GetItemAtId (long instanceId)
		{
			// Only owned creatures have instance ids; unowned entries are skipped and can never
			// match.
			for (int i = 0; i < items.Count; ++i) 
			{
				if (items[i].invenCreatureData == null)
				{
					continue;
				}

				if (items[i].invenCreatureData.instanceId == instanceId) 
				{
					return items [i].invenCreatureData;
				}
			}
			
			return null;
		}

		protected void UpdateItemAtData (PortraitIconBase portrait, InventoryCreatureShowData data)
		{
			if (data.invenCreatureData != null) 
			{
				portrait.UpdateDisplay (data.invenCreatureData);
				portrait.UpdateDisplayAtImpossible (false);
			} 
			else 
			{
				// Unowned creatures are drawn from table data with selection marks cleared and the
				// unavailable overlay on. The early return below leaves them without any further
				// state.
				portrait.UpdateDisplay (data.creatureData, 1);
				portrait.UpdateDisplayAtSelect(false);
                portrait.UpdateDisplayAtSelectWithNumber(false, true, 0);
                portrait.UpdateDisplayAtImpossible(true);
			}

			if (data.invenCreatureData == null)
			{
				return;
			}

			InventoryCreatureData invenData = data.invenCreatureData;
			long instanceId = invenData.instanceId;
			PortraitIconAsPlayerInven uiPortrait = portrait as PortraitIconAsPlayerInven;
			PortraitIconAsPlayer uiPlayerPortrait = portrait as PortraitIconAsPlayer;
			uiPlayerPortrait.UpdateDisplayAtNameGroup(true);

				if (inventoryKind == InventoryKind.AttackTeam) 
				{
					portrait.UpdateDisplayAtImpossible (false);
					uiPortrait.UpdateDisplayAtExpeditionTeam (false, true);
				} 
				else if (inventoryKind == InventoryKind.PVPTeam) 
				{
					uiPortrait.UpdateDisplayAtImpossible (false);
				} 
				else if (inventoryKind == InventoryKind.PVPDefenseTeam)
				{
					uiPortrait.UpdateDisplayAtImpossible (false);
				} 
                else if (inventoryKind == InventoryKind.Dimension)
                {
                    uiPlayerPortrait.UpdateDimensionStat(true);
                    uiPlayerPortrait.UpdateDisplayAtNameGroup(false);
                    // In Dimension mode a creature with zero dimensionHp is marked unavailable,
                    // and dimension stats replace the name group.
                    if (invenData.dimensionHp == 0)
                    {
                        uiPortrait.UpdateDisplayAtImpossible(true);
                    }
                    else
                    {
                        uiPortrait.UpdateDisplayAtImpossible(false);
                    }
                }

			if (selectedItems.Contains (instanceId)) 
			{
				if (maxSelectCount == 1) 
				{
					portrait.UpdateDisplayAtSelect (true);
				} 
				else 
				{
					// The displayed number is the team-list index halved plus one, so indices 0
					// and 1 both show 1 and index 4 shows 3.
					int index = uiAttackTeamList.GetMemberIndex (instanceId);
					portrait.UpdateDisplayAtSelectWithNumber (true, true, index / 2 + 1);
				}
			} 
			else 
			{
				portrait.UpdateDisplayAtSelect (false);
				portrait.UpdateDisplayAtSelectWithNumber (false, true, 0);
			}

			uiPortrait.UpdateDisplayAtNew(false);
			uiPlayerPortrait.UpdateDisplayAtInvenMode(false);
            // True once the team list holds at least maxSelectMemeberCount members; members then
            // get the attack-team state off and non-members get it on, and the reverse applies
            // while the team is not full.
            bool isMax = uiAttackTeamList.GetCountSetMember() >= attackTeamManager.maxSelectMemeberCount ? true : false;
			{
                if (selectedItems.Contains(instanceId))
				{
					uiPortrait.UpdateDisplayAtAttackTeamState(!isMax);
				}
				else 
				{
					uiPortrait.UpdateDisplayAtAttackTeamState(isMax);
				}
			}
		}
		
		/// <summary>
		/// Position of the entry with this creatureId in the current sorted order, or -1 if none.
		/// </summary>
		public int GetIndexAtDataID(int dataID)
		{
			for (int i = 0; i < items.Count; i++)
			{
				if (items [i].creatureData.creatureId == dataID)
				{
					return i;
				}
			}
			return -1;
		}


		//새로운 데이터를 받았을때 전체를 업데이트합니다.
		public override void AllUpdateItems (bool isResetPosition = true)
		{
			// Rebuilds and re-sorts items, then refreshes the single-line view only.
			InitByDataTable ();
			Sort ();
			
			if (isResetPosition)
			{
				bool isDone = uiItemSlotParent.ResetPosition ();
				if (!isDone)
				{
					uiItemSlotParent.UpdateItemCallback ();
				}
			} 
			else 
			{
				uiItemSlotParent.UpdateItemCallback ();
			}
		}
		
		//새로운 데이터를 받았을때 전체를 업데이트합니다. Sort 없음.
		public override void AllUpdateItemsNonSort ()
		{
			InitByDataTable ();
			uiItemSlotParent.ResetPosition ();
			uiItemSlotParent.UpdateItemCallback ();
		}
		
		public void UpdateSort (InventoryCreatureSortType type)
		{
			// A repeated type does nothing; otherwise the choice is saved to GameConfig and the
			// visible slots are redrawn in place.
			if (sortType == type)
			{
				return;
			}
			
			sortType = type;
			GameConfig.instance.creatureSortType = type;
			Sort ();
			UpdateAllItemAtCurrentIndex ();
		}
		
		public override void Sort ()
		{
			switch (sortType) 
			{
	        case InventoryCreatureSortType.Power:
				items.Sort (new InventoryCreatureShowDataSort.PairCombatPowerTypes ());
				break;
			case InventoryCreatureSortType.Grade:
				items.Sort (new InventoryCreatureShowDataSort.PairGradeSumTypes ());
				break;
			case InventoryCreatureSortType.JobType:
				items.Sort (new InventoryCreatureShowDataSort.PairJobTypes ());
				break;
			default:
				items.Sort (new InventoryCreatureShowDataSort.DataIDTypes ());
				break;
	        }

			// Team slots are walked from last to first and each member is moved to index 0, so the
			// members end up leading in slot order. For example, slots A, B, C insert C, then B,
			// then A, which gives A, B, C first.
			for (int i = attackTeamManager.maxTeamMemberCount - 1; i >= 0; --i)
			{
				long instanceId = uiAttackTeamList.GetMemberID (i);
				if (Global.IsInvalidValue (instanceId))
				{
					continue;
				}
				
				InventoryCreatureData data = InventoryCreatureManager.instance.GetItem (instanceId);
				if (data != null)
				{
					// Members are matched to entries by creature kind, not instance; a member
					// whose kind is not listed keeps no front position.
					InventoryCreatureShowData member = GetContainMemberData(data.data);
					if (member == null)
					{
						continue;
					}
					
					items.Remove (member);
					items.Insert (0, member);
				}
			}
		}

		private void ShowAttackTeam ()
		{
			selectedItems.Clear ();
			
			for (int i = 0; i < attackTeamManager.maxTeamMemberCount; ++i)
			{
				long memberId = uiAttackTeamList.GetMemberID(i);
				// Only valid ids are added, so empty team slots leave no mark.
				if (Global.IsValidValue(memberId))
				{
					selectedItems.Add (memberId);
				}
			}
		}

		private InventoryCreatureSortType GetSortType(int index)
		{
			// Clamps out-of-range indices: -1 gives Grade and 5 gives JobType.
			if (index < 0)
			{
				return creatureSortType[0];
			}
			
			if (index >= creatureSortType.Length)
			{
				return creatureSortType[creatureSortType.Length - 1];
			}
			
			return creatureSortType[index];
		}
		private int GetSortIndex(InventoryCreatureSortType sortType)
		{
			for (int i = 0; i < creatureSortType.Length; ++i)
			{
				if (creatureSortType[i] == sortType)
				{
					return i;
				}
			}
			
			return 0;
		}
		#region UI관련

		private void SetScrollViewType (int index)
		{
			SetScrollView(1);
		}

		/// <summary>
		/// 0 shows the single-line view and any other value shows the two-line view; only the view
		/// being shown is reset.
		/// </summary>
		private void SetScrollView (int index)
		{
			if (index == 0)
			{
				uiItemSlotParent.gameObject.SetActive (true);
				uiItemSlotLine2Parent.gameObject.SetActive (false);

				bool isDone = uiItemSlotParent.ResetPosition ();
				if (!isDone) 
				{
					uiItemSlotParent.UpdateItemCallback ();
				}
			}
			else
			{
				uiItemSlotParent.gameObject.SetActive (false);
				uiItemSlotLine2Parent.gameObject.SetActive (true);
				
				bool isDone = uiItemSlotLine2Parent.ResetPosition ();
				if (!isDone) 
				{
					uiItemSlotLine2Parent.UpdateItemCallback ();
				}
			}
		}

		private void OnSelectSortButton (int index)
		{
			// Same path as UpdateSort, but starting from a popup index.
			InventoryCreatureSortType type = GetSortType(index);
			if (sortType == type)
			{
				return;
			}
			
			sortType = type;
			GameConfig.instance.creatureSortType = sortType;
			Sort ();
			
			UpdateAllItemAtCurrentIndex ();
		}
		
		protected override void OnSelectItem (PortraitIconBase portrait)
		{
			if (portrait == null) 
			{
				return;
			}
			
			PortraitIconAsPlayerInven uiPortrait = portrait as PortraitIconAsPlayerInven;
			InventoryCreatureData data = uiPortrait.curItem as InventoryCreatureData;;
			
			// The team list decides whether the tapped creature joins or leaves. The marks are
			// then re-synced without re-sorting, so icons stay in place while the player edits.
			uiAttackTeamList.SelectMemberAtInventory (data);

            OnUpdateAttackTeam(false);
		}
		
		private void UpdateSelectsFromAttackTeam ()
		{
			// Copies every slot's id, empty slots included, whereas ShowAttackTeam keeps only
			// valid ones.
			selectedItems.Clear ();
			
			for (int i = 0; i < attackTeamManager.maxTeamMemberCount; ++i)
			{
				long instanceId = uiAttackTeamList.GetMemberID (i);
				selectedItems.Add (instanceId);
			}
		}
		
		private void OnUpdateAttackTeam (bool changeIndex)
		{
			UpdateSelectsFromAttackTeam ();

			// When true, a re-sort moves the current members to the front; when false, only the
			// marks and numbers change.
			if (changeIndex) 
			{
				Sort ();
			}

			UpdateAllItemAtCurrentIndex ();
		}

		private void OnReturnAttackTeam ()
		{
			UpdateSelectsFromAttackTeam ();
			Sort ();
			UpdateAllItemAtCurrentIndex ();

			GUIManager.instance.RemoveNotMemeber ();
			GUIManager.instance.HideModelAsAttackTeam (attackTeamManager);
		}
		
		protected override void OnBackButtonsPressed (GameObject go)
		{
			OnBackMenu ();
		}
		
		protected void OnBackMenu ()
		{
			isClickedHome = false;
			// A team that fails validation blocks the exit entirely.
			if (!uiAttackTeamList.CheckValidityOfModifiedAttackTeam (true))
			{
				return;
			}

			// A changed team opens the save prompt instead of leaving; the exit resumes only when
			// the team list raises its close event with isQuit true.
			if (!uiAttackTeamList.IsSameAttackTeam ()) 
			{
				uiAttackTeamList.RequestSaveOrNot ();
			} 
			else 
			{
				GUIManager.instance.RemoveNotMemeber ();
				GUIManager.instance.HideModelAsAttackTeam (attackTeamManager);
				CloseWindow ();
				GUIManager.instance.OpenWindow(WindowType.Arena);
			}
		}

		private void OnHomeButtonsPressed ()
		{
			// Set before validation so that a later save prompt resumes toward the lobby rather
			// than the arena.
			isClickedHome = true;
			if (!uiAttackTeamList.CheckValidityOfModifiedAttackTeam (true))
			{
				return;
			}
			
			if (!uiAttackTeamList.IsSameAttackTeam ()) 
			{
				uiAttackTeamList.RequestSaveOrNot ();
			} 
			else 
			{
				GUIManager.instance.RemoveNotMemeber ();
				GUIManager.instance.HideModelAsAttackTeam (attackTeamManager);
				CloseWindow ();
				GUIManager.instance.dungeonGUIManager.ReturnMainLobby();
			}
		}

		private void OnBackButtonPressedOnPhone (GameObject go)
		{
			OnBackMenu ();
		}
		
		private void OnRequestAttackTeamSave (bool isQuit)
		{
			// isQuit replays the exit the player started, chosen by isClickedHome; otherwise the
			// team was saved, so the list is re-sorted and non-member models are cleared.
			if (isQuit)
			{
				if (isClickedHome)
				{
					OnHomeButtonsPressed();
				}
				else
				{
					OnBackButtonsPressed (null);
				}
				isClickedHome = false;
			}
			else
			{
				AlarmManager.instance.AlarmClientMessage (ClientMessage.AttackTeamSaveComplete);
				OnUpdateAttackTeam (true);
				GUIManager.instance.RemoveNotMemeber ();
				GUIManager.instance.HideModelAsAttackTeam (attackTeamManager);
			}
		}

		protected override void OnlongTablItem (PortraitIconBase portrait)
		{
			if (portrait == null) 
			{
				return;
			}
			
			if (portrait.curItem == null) 
			{
				return;
			}
			
			// Ignores long taps that happen during a drag, so scrolling does not open hero detail.
			if (isScrollDragging)
			{
				return;
			}
			
			PortraitIconAsPlayer uiPortrait = portrait as PortraitIconAsPlayer;
			InventoryCreatureData data = uiPortrait.curItem as InventoryCreatureData;
			
			selectForDetailInfo = data.instanceId;
			// This window is hidden rather than closed and returns through OnBackHeroDetailMenu.
			gameObject.SetActive (false);
			
			EventGenerator.instance.UpdateGUI (GUIEventType.Create, WindowType.HeroInfo);
			
			HeroInfoMenuGUISeason2 heroInfo = GUIManager.instance.GetWindow (WindowType.HeroInfo) as HeroInfoMenuGUISeason2;
            heroInfo.SetBackMenu(HeroInfoMenuTrasnferType.HeroInfoMenuToArcadeAttackTeamInventory);
            heroInfo.OpenWindow();
			heroInfo.OnSelectItemAtInvenData (data, HeroMenuType.None);
		}

		private void OnBackHeroDetailMenu (AttackTeamTransferMenuType type)
		{
			// Only the arcade attack-team return type re-shows this window, after re-syncing marks
			// and the team list's editing state.
			if (type != AttackTeamTransferMenuType.HeroMenuToArcadeAttackTeam)
			{
				return;
			}

			OnUpdateAttackTeam (false);
            uiAttackTeamList.UpdateEdittingMembers(-1);
            
			gameObject.SetActive (true);
		}
		
		private void OnEventRegisterPVP (PVPNetworkEventType eventType, ErrorCodes errorCode)
		{
			if (eventType != PVPNetworkEventType.RegisterPVPTeamSucceeded && eventType != PVPNetworkEventType.RegisterPVPTeamFailed)
			{
				return;
			}

			// Only a failed registration with ERROR_PVP_CHECK_TIME shows a message; confirming it
			// with Ok takes the home exit.
			if (eventType == PVPNetworkEventType.RegisterPVPTeamFailed && errorCode == ErrorCodes.ERROR_PVP_CHECK_TIME)
			{
				AlarmManager.instance.AlarmClientMessage (StringTableManager.GetString(errorCode), OnPVPNotOnSeasonMessageResult);
			}
		}
		
		private void OnPVPNotOnSeasonMessageResult (MessageBoxResult result)
		{
			if (result.resultType != eMsgBoxResult.Ok)
			{
				return;
			}
			
			OnHomeButtonsPressed ();
		}
		#endregion
}
