/*
 * Wraps one reward icon for the ticket dungeon reward rows. UpdateDisplay stores the reward and
 * its list position, creates the icon from the shared prefab on first use, and converts the reward
 * into a RewardObject for display. Taps on the icon are forwarded as OnSelectedEvent carrying the
 * stored position.
 */
using System;
using UnityEngine;

public class TicketDungeonRewardElement : MonoBehaviour
{
   public delegate void OnSelectedHandler(int index);

   private RewardIcon rewardIcon;

   private TicketDungeonReward rewardData;

   /// <summary>
   /// Stays -1 when no index is given, as for a single reward.
   /// </summary>
   private int _elementIndex = -1;

   public int elementIndex
   {
      get
      {
         return _elementIndex;
      }
      private set
      {
         _elementIndex = value;
      }
   }

   public event OnSelectedHandler OnSelectedEvent;

   public void UpdateDisplay(TicketDungeonReward reward, int index = -1)
   {
      rewardData = reward;
      elementIndex = index;
      // The icon is instantiated once per element and reused by later calls.
      if (rewardIcon == null)
      {
         WidgetGUIPrefabs widgetGUIPrefabs = GUIManager.instance.GetWindow(WindowType.WidgetGUIPrefabs) as WidgetGUIPrefabs;
         RewardIcon rewardIconPrefab = widgetGUIPrefabs.rewardIconPrefab;
         rewardIcon = (UnityEngine.Object.Instantiate(rewardIconPrefab) as RewardIcon);
         UtilFunc.SetTransform(rewardIcon.gameObject, base.gameObject.transform, rewardIconPrefab.transform);
      }
      RewardObject rewardObject = new RewardObject();
      rewardObject.reward_type = (ServerResourceType)rewardData.rewardType;
      // A rewardValue01 of -1 leaves the code unset; any other value is converted from decimal to
      // hex text.
      if (rewardData.rewardValue01 != -1)
      {
         rewardObject.code = DataFunc.ConvertDecToHex(rewardData.rewardValue01).ToString();
      }
      rewardObject.count = rewardData.rewardValue02;
      rewardObject.level = rewardData.rewardValue03;
      rewardIcon.ShowIconAsRewardObject(rewardObject);
      rewardIcon.OnSelectedEvent += OnSelectEvent;
      rewardIcon.gameObject.SetActive(value: true);
   }

   private void OnSelectEvent(RewardType type, int dataID, long instanceID)
   {
      // The icon's own arguments are dropped; listeners receive only this element's index.
      if (this.OnSelectedEvent != null)
      {
         this.OnSelectedEvent(elementIndex);
      }
   }
}
