/*
 * Shows the mission panel for the current dungeon: turn limit, description, a difficulty rating
 * from the active attack team's combat power against the dungeon's recommended power, and the
 * dungeon's rewards. UpdateDisplay is the entry point. It caches DungeonManager's current dungeon,
 * which the quest, level and reward helpers all read, so it must run before any of them. Rewards
 * appear either as one element with a fixed label or as a row of elements. Tapping one of the
 * row's elements moves a shared label over it and shows that reward's text for three seconds,
 * after which Update hides it. Attack-team index changes re-run only the difficulty calculation.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TicketDungeonDetailInfoMissionGUI : MonoBehaviour
{
   public delegate void OnChangeChallengeQuestHandler(int dungeonID);

   [SerializeField]
   private UILabel uiDungonLimitTurn;

   [SerializeField]
   private UILabel uiDugeonLevelTitle;

   [SerializeField]
   private UILabel uiDungeonLevelText;

   [SerializeField]
   private GameObject[] uiDungeonLevelDisplays;

   [SerializeField]
   private UILabel uiMissionDesc;

   [SerializeField]
   private GameObject uiTipBoardButton;

   [SerializeField]
   public UILabel uiAttackTeamPowerLabel;

   [SerializeField]
   public UILabel uiCombatPowerLabel;

   [SerializeField]
   public UILabel uiAttackTeamPowerTitleLabel;

   [SerializeField]
   public UILabel uiCombatPowerTitleLabel;

   [SerializeField]
   private UILabel uiRewardTitle;

   [SerializeField]
   private TypesOnOff uiRewardObjectType;

   [SerializeField]
   private TicketDungeonRewardElement uiSingleRewardElement;

   [SerializeField]
   private UILabel uiSingleRewardLabel;

   [SerializeField]
   private TicketDungeonRewardElement[] uiMultiRewardElement;

   [SerializeField]
   private UILabel uiMultiRewardLabel;

   [SerializeField]
   private UILabel uiDungonLimitTurnTitle;

   /// <summary>
   /// Set by UpdateDisplay and null until it first runs; every Update helper below reads it.
   /// </summary>
   private DungeonData currentDungeonData;

   /// <summary>
   /// Kept so that the index reported by a tapped multi-reward icon can be turned back into its
   /// reward text.
   /// </summary>
   private List<TicketDungeonReward> currentRewardList;

   private const float rewardLabelShowTime = 3f;

   /// <summary>
   /// Deadline after which Update hides the multi-reward label; MinValue counts as already expired.
   /// </summary>
   private DateTime leftShowRewardLabelTime = DateTime.MinValue;

   /// <summary>
   /// Base position captured in Awake, which OnSelectRewardIcon offsets by the tapped index.
   /// </summary>
   private Vector3 uiMultiRewardLabelOrgPosition;

   /// <summary>
   /// Average step between adjacent multi-reward elements, computed once in Awake.
   /// </summary>
   private Vector3 uiMultiRewardElementGap;

   public event TicketDungeonDetailInfoMissionGUI.OnChangeChallengeQuestHandler OnChangeChallengeQuestEvent;

   private void Awake()
   {
      uiMultiRewardLabelOrgPosition = uiMultiRewardLabel.transform.localPosition;
      // The running sum telescopes to the last element's position, so the result is that position
      // divided by count minus one. With elements at x = 0, 100 and 200 it adds 0 + 100 + 100 =
      // 200 and divides by 2, giving a 100-unit step.
      for (int i = 0; i < uiMultiRewardElement.Length; i++)
      {
         if (i == 0)
         {
            uiMultiRewardElementGap += uiMultiRewardElement[i].gameObject.transform.localPosition;
         }
         else
         {
            uiMultiRewardElementGap += uiMultiRewardElement[i].gameObject.transform.localPosition - uiMultiRewardElement[i - 1].gameObject.transform.localPosition;
         }
      }
      uiMultiRewardElementGap /= (float)(uiMultiRewardElement.Length - 1);
   }

   private void OnEnable()
   {
      // Paired with the removal in OnDisable, so the panel reacts to team saves only while
      // enabled.
      EventGenerator.instance.OnUpdateAttackTeamSave += OnEventAttackTeam;
   }

   private void OnDisable()
   {
      EventGenerator.instance.OnUpdateAttackTeamSave -= OnEventAttackTeam;
   }

   private void Start()
   {
      // Hooks the tip button and fills the static titles from the string table once; the changing
      // values are filled by UpdateDisplay.
      UIEventListener.Get(uiTipBoardButton.gameObject).onClick += OnTipBoardButtonPressed;
      uiTipBoardButton.GetComponent<UIButton>().titleText = StringTableManager.GetString(UIText.DungeonDetailButton);
      uiAttackTeamPowerTitleLabel.text = StringTableManager.GetString(UIText.DungeonDetailAttackTeam);
      uiCombatPowerTitleLabel.text = StringTableManager.GetString(UIText.DungeonDetailRecommend);
      uiDungonLimitTurnTitle.text = StringTableManager.GetString(UIText.CommonTurn);
      uiDugeonLevelTitle.text = StringTableManager.GetString(UIText.DungeonLevelTitle);
   }

   private void OnDestroy()
   {
      // Unity reports destroyed objects as null, so the unsubscription is skipped when the button
      // is already gone.
      if (uiTipBoardButton != null)
      {
         UIEventListener.Get(uiTipBoardButton.gameObject).onClick -= OnTipBoardButtonPressed;
      }
   }

   private void Update()
   {
      // Hides the multi-reward label once the three-second window set by OnSelectRewardIcon has
      // passed; it stays hidden until another icon is tapped.
      if (uiMultiRewardLabel.gameObject.activeSelf && leftShowRewardLabelTime < DateTime.Now)
      {
         uiMultiRewardLabel.gameObject.SetActive(false);
      }
   }

   public void UpdateDisplay()
   {
      currentDungeonData = DungeonManager.instance.curDungeon;
      UpdateQuestInfo();
      UpdateDungeonLevel();
      UpdateRewardInfo();
      // The tip-board button is hidden only in the tutorial region and shown everywhere else.
      RegionType regionType = (RegionType)DungeonManager.instance.CurRegion.regionType;
      if (regionType == RegionType.Tutorial)
      {
         uiTipBoardButton.SetActive(value: false);
      }
      else
      {
         uiTipBoardButton.SetActive(value: true);
      }
   }

   private void UpdateQuestInfo()
   {
      // The turn limit comes from the mission table keyed by the same dungeon id, while the
      // description comes from the dungeon data itself.
      int dgId = currentDungeonData.dgId;
      DungeonMissionType dungeonMissionType = GameRule.GetDungeonMissionType(dgId);
      MissionData data = MissionDataManager.GetData(dgId);
      uiDungonLimitTurn.text = data.turnlimit.ToString();
      uiMissionDesc.text = currentDungeonData.mainDesc;
   }

   private void UpdateDungeonLevel()
   {
      // Sums the combat power of each filled slot of the team in play. Members are stored flat,
      // maxTeamMemberCount per team, so with 5 members per team and team index 2 the slots read
      // are 10 to 14.
      int num = 0;
      int num2 = -1;
      int maxTeamMemberCount = AttackTeamManager.instance.maxTeamMemberCount;
      for (int i = 0; i < maxTeamMemberCount; i++)
      {
         num2 = AttackTeamManager.instance.playedTeamIndex * maxTeamMemberCount + i;
         long instance_id = AttackTeamManager.instance.members[num2];
         InventoryCreatureData item = InventoryCreatureManager.instance.GetItem(instance_id);
         // Empty or unknown slots return no item and add nothing to the total.
         if (item != null)
         {
            num += GameRule.GetCombatPower(item, false);
         }
      }
      int num3 = 0;
      MissionLevel difficulty = MissionLevel.Normal;
      // Compares team power with the dungeon's recommended power and yields how many level markers
      // to light and a difficulty tier.
      GameRule.instance.GetMissionCombat(num, currentDungeonData.combatpower, out num3, out difficulty);
      // Markers are lit from the left: with num3 = 2, displays 0 and 1 are shown and the rest are
      // hidden.
      for (int j = 0; j < uiDungeonLevelDisplays.Length; j++)
      {
         if (j < num3)
         {
            uiDungeonLevelDisplays[j].SetActive(value: true);
         }
         else
         {
            uiDungeonLevelDisplays[j].SetActive(value: false);
         }
      }
      // Each listed tier gets its own color tag prefixed to the label text. Any other tier leaves
      // the prefix empty, so the text keeps the label's default color.
      string text = string.Empty;
      switch (difficulty)
      {
         case MissionLevel.Easy:
            text = "[58FFB2]";
            break;
         case MissionLevel.Normal:
            text = "[FFFFFF]";
            break;
         case MissionLevel.Hard:
            text = "[F7636A]";
            break;
      }
      uiDungeonLevelText.text = $"{text}{StringTableManager.GetString(difficulty)}";
      // The recommended power takes the tier color, while the team's own power below stays
      // uncolored.
      uiCombatPowerLabel.text = $"W {text}{string.Format(StringTableManager.GetString(UIText.StatInteger), currentDungeonData.combatpower)}";
      uiAttackTeamPowerLabel.text = $"W {string.Format(StringTableManager.GetString(UIText.StatInteger), num)}";
   }

   private void UpdateRewardInfo()
   {
      currentRewardList = TicketDungeonRewardManager.GetRewardList(currentDungeonData.dgId);
      // An empty list returns early and leaves whatever reward display was shown before untouched.
      if (currentRewardList.Count == 0)
      {
         return;
      }
      // One reward uses the single layout with a permanently visible label. Several rewards use
      // the multi layout, whose label stays hidden until an icon is tapped.
      if (currentRewardList.Count == 1)
      {
         uiRewardObjectType.OnOnlyAtIndex(0);
         uiRewardTitle.text = StringTableManager.GetString(UIText.TicketDungeonSingleRewardTitle);
         uiSingleRewardLabel.text = GetRewardInfoString(currentRewardList[0]);
         uiSingleRewardLabel.gameObject.SetActive(value: true);
      }
      else
      {
         uiRewardObjectType.OnOnlyAtIndex(1);
         uiRewardTitle.text = StringTableManager.GetString(UIText.TicketDungeonMultiRewardTitle);
         uiMultiRewardLabel.gameObject.SetActive(value: false);
      }
      UpdateRewardIcon(currentRewardList);
   }

   private void UpdateRewardIcon(List<TicketDungeonReward> rewardList)
   {
      // The single element gets no index and its selection event is not subscribed here, since its
      // text is always visible.
      if (rewardList.Count == 1)
      {
         uiSingleRewardElement.UpdateDisplay(currentRewardList[0]);
         return;
      }
      int num = 0;
      // Each multi element receives its position in the list and reports it back on tap, so
      // OnSelectRewardIcon can find the reward and place the label. The list may not be longer
      // than uiMultiRewardElement.
      foreach (TicketDungeonReward reward in rewardList)
      {
         uiMultiRewardElement[num].UpdateDisplay(reward, num);
         uiMultiRewardElement[num].OnSelectedEvent += OnSelectRewardIcon;
         num++;
      }
      // Elements beyond the reward count are hidden, so leftovers from a dungeon with more rewards
      // do not stay visible.
      for (int i = 0; i < uiMultiRewardElement.Length; i++)
      {
         if (i < rewardList.Count)
         {
            uiMultiRewardElement[i].gameObject.SetActive(value: true);
         }
         else
         {
            uiMultiRewardElement[i].gameObject.SetActive(value: false);
         }
      }
   }

   private string GetRewardInfoString(TicketDungeonReward reward)
   {
      // Plain resource types have a generic name and render as that name followed by
      // rewardValue02. Types with no generic name instead look up the specific item, creature,
      // shop entry or equipment selection by rewardValue01.
      string text = StringTableManager.GetString(EnumFunctions.instance.GetRewardType((ServerResourceType)reward.rewardType));
      string text2 = $"{reward.rewardValue02}{StringTableManager.GetString(UIText.CommonCountUnit)}";
      if (string.IsNullOrEmpty(text))
      {
         switch ((ServerResourceType)reward.rewardType)
         {
            case ServerResourceType.Item:
            {
               Item item = ItemManager.GetItem(reward.rewardValue01);
               // A failed lookup leaves the text empty rather than throwing.
               if (item == null)
               {
                  break;
               }
               // This one item id shows its amount without the count unit; every other item
               // appends the unit.
               if (reward.rewardValue01 == 100001)
               {
                  text = $"{item.name} {reward.rewardValue02}";
               }
               else
               {
                  text = $"{item.name} {text2}";
               }
               break;
            }
            case ServerResourceType.Monster:
            {
               CreatureData data = CreatureDataManager.GetData(reward.rewardValue01);
               if (data == null)
               {
                  break;
               }
               text = $"{StringTableManager.GetString((JobType)data.creatureType)} {data.name} {text2}";
               break;
            }
            case ServerResourceType.Gacha:
            case ServerResourceType.GachaSet:
            {
               ShopData data2 = ShopDataManager.GetData(reward.rewardValue01);
               if (data2 == null)
               {
                  break;
               }
               text = $"{data2.name} {text2}";
               break;
            }
            case ServerResourceType.Select_Equip:
            {
               // Equipment selections are matched by comparing each entry's equipListId with
               // rewardValue01 converted from decimal to hex.
               EquipSelectData equipSelectData = Array.Find(EquipSelectDataManager.instance.data, (EquipSelectData element) => element.equipListId == DataFunc.ConvertDecToHex(reward.rewardValue01));
               if (equipSelectData != null)
               {
                  text = $"{equipSelectData.title} {text2}";
               }
               break;
            }
         }
      }
      else
      {
         text = $"{text} {reward.rewardValue02}";
      }
      // A rewardValue03 other than -1 is treated as a level, and rewardValue01 is looked up again
      // as a creature. If none is found, the text is returned unprefixed. If one is found and its
      // utilization is not 4, the level string is prefixed.
      if (reward.rewardValue03 != -1)
      {
         CreatureData data3 = CreatureDataManager.GetData(reward.rewardValue01);
         if (data3 == null)
         {
            return text;
         }
         if (data3.utilization != 4)
         {
            text = $"{string.Format(StringTableManager.GetString(UIText.LvPlusValue), reward.rewardValue03)} {text}";
         }
      }
      return text;
   }

   private void OnTipBoardButtonPressed(GameObject go)
   {
      SoundManager.PlayTouchSound(UITouchSoundType.Popup);
      GUIManager.instance.OpenWindow(WindowType.DungeonDetailInfoPopup);
   }

   private void OnSelectRewardIcon(int index)
   {
      // Moves the shared label over the tapped icon: with a step of (100, 0, 0) and index 2 it
      // lands 200 units right of its original spot, then shows that reward's text for three
      // seconds.
      if (index != -1 && index <= currentRewardList.Count)
      {
         leftShowRewardLabelTime = DateTime.Now.AddSeconds(3.0);
         uiMultiRewardLabel.transform.localPosition = uiMultiRewardLabelOrgPosition + uiMultiRewardElementGap * (float)index;
         uiMultiRewardLabel.text = GetRewardInfoString(currentRewardList[index]);
         uiMultiRewardLabel.gameObject.SetActive(value: true);
      }
   }

   private void OnEventAttackTeam(AttackTeamSaveKind kind)
   {
      // Only a switch of the active team changes the summed power, so other save kinds are
      // ignored.
      if (kind == AttackTeamSaveKind.AttackTeamIndexChange)
      {
         UpdateDungeonLevel();
      }
   }
}
