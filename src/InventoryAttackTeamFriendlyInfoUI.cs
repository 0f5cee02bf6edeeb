/*
 * Shows a friendly-skill indicator and a pop-up detail panel for each member in a slice of team
 * ids. UpdateTeamMembersFriendly looks up each id's owned creature and turns its indicator On when
 * another member of the same slice fulfils one of its friendship requirements. Tapping an
 * indicator opens its panel, hides the others and suspends the lobby character effect. Each tap
 * also starts a one-second timer counted in showTooltipCount, and when the last timer ends every
 * panel closes and the effect returns.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class InventoryAttackTeamFriendlyInfoUI : MonoBehaviour
{
		[SerializeField]
	    private HeroInfoDetailFriendly[] uiFriendinfos = new HeroInfoDetailFriendly[5];
		[SerializeField]
		private SpriteOnOff[] uiFriendPossibleIcon = new SpriteOnOff[5];

		private List<InventoryCreatureData> memberDataes = new List<InventoryCreatureData>();
		/// <summary>
		/// Number of tooltip timers still running.
		/// </summary>
		private int showTooltipCount = -1;

		void Awake () 
		{
		}

		void OnEnable () 
		{
			for (int i = 0; i < uiFriendPossibleIcon.Length; ++i)
			{
				UIEventListener.Get(uiFriendPossibleIcon[i].gameObject).onClick += OnTouchedPressed;
			}

		}
		
		void OnDisable () 
		{
			// Resets the timer count and restores the lobby effect that an open tooltip may have
			// suspended.
			showTooltipCount = 0;
			if (ResourceManager.instance != null)
			{
				ResourceManager.instance.RequestActiveLobbyCharacterEffect ();
			}
			
			for (int i = 0; i < uiFriendPossibleIcon.Length; ++i)
			{
				if (uiFriendPossibleIcon[i] != null)
				{
					UIEventListener.Get(uiFriendPossibleIcon[i].gameObject).onClick -= OnTouchedPressed;
				}
			}

			for (int i = 0; i < uiFriendinfos.Length; ++i)
			{
				if (uiFriendinfos[i] != null)
				{
					uiFriendinfos[i].gameObject.SetActive (false);
				}
			}
		}
		
		void Start () 
		{
		}
		
		void OnDestroy () 
		{
		}
		
		public void UpdateTeamMembersFriendly (long[] members, int startIndex, int memberCount)
		{
			memberDataes.Clear ();
			
			for (int i = 0; i < uiFriendinfos.Length; ++i)
			{
				if (uiFriendinfos[i] != null)
				{
					uiFriendinfos[i].gameObject.SetActive (false);
				}
			}

			// Stops any tooltip timers still running and restores the lobby effect before
			// resetting the counter.
			if (showTooltipCount > 0)
			{
				StopAllCoroutines ();
				if (ResourceManager.instance != null)
				{
					ResourceManager.instance.RequestActiveLobbyCharacterEffect ();
				}
			}
			showTooltipCount = 0;
			int selectedIndex = 0;
			
			// Reads members[startIndex] through members[startIndex + memberCount - 1]; for
			// example, startIndex 5 and count 5 read 5 to 9. Slot i addresses the UI arrays, so
			// memberCount may not exceed their length.
			for (int i = 0; i < memberCount; ++i)
			{
				selectedIndex = startIndex + i;
				InventoryCreatureData invenData = InventoryCreatureManager.instance.GetItem (members [selectedIndex]);
				memberDataes.Add (invenData);
			}
			
			for (int i = 0; i < memberDataes.Count; ++i) 
			{
				if (memberDataes[i] == null)
				{
					uiFriendPossibleIcon[i].gameObject.SetActive (false);
				}
				else
				{
					uiFriendinfos [i].UpdateDisplay (memberDataes [i], memberDataes[i].data);
					uiFriendPossibleIcon[i].gameObject.SetActive (true);
					if (IsPossibleCoop(memberDataes[i], startIndex, memberCount))
					{
						uiFriendPossibleIcon[i].state = ButtonState.On;
					}
					else
					{
						uiFriendPossibleIcon[i].state = ButtonState.Off;
					}
				}
			}
			
			for (int i = memberDataes.Count; i < uiFriendPossibleIcon.Length; ++i)
			{
				uiFriendPossibleIcon[i].gameObject.SetActive (false);
			}
		}
		
		private bool IsPossibleCoop (InventoryCreatureData invenData, int startIndex, int memberCount)
		{
			// Checks three friendship slots; a slot counts only when unlocked for the creature's
			// grade and level and when it has a valid required creature. The result is true as
			// soon as any slice member matches.
			for (int i = 0; i < 3; ++i)
			{
				if (!LearnSkillTableManager.instance.IsEnableFriendlyHero (i, invenData.grade, invenData.level))
				{
					continue;
				}
				
				int reqCreatureId = IntimacyDataManager.GetCreatureIDAtIndex (invenData.data.creatureId, i);
				if (Global.IsInvalidValue(reqCreatureId))
				{
					continue;
				}
				
				bool hasFriendHero = false;
				for (int j = 0; j < memberCount; ++j)
				{
					if (memberDataes[j] == null)
					{
						continue;
					}
	              
					if (GameRule.IsSameCreature(memberDataes[j].dataId, reqCreatureId))
					{
						hasFriendHero = true;
						break;
					}
				}
				
				if (hasFriendHero)
				{
					return true;
				}
			}
			
			return false;
		}
		
			#region UI

		private void OnTouchedPressed (GameObject go)
		{
			int selectedIndex = -1;

			for (int i = 0; i < uiFriendinfos.Length; ++i)
			{
				if (uiFriendPossibleIcon[i].gameObject == go)
				{
					selectedIndex = i;
				}
				else
				{
					if (uiFriendinfos[i] != null)
					{
						uiFriendinfos[i].gameObject.SetActive (false);
					}
				}
			}
			
			// Opens only a panel that is currently closed; tapping an open one just hides the
			// others.
			if (Global.IsValidValue (selectedIndex) && uiFriendinfos[selectedIndex] != null && !uiFriendinfos[selectedIndex].gameObject.activeSelf)
			{
				if (ResourceManager.instance != null)
				{    
					ResourceManager.instance.RequestDeactiveLobbyCharacterEffect ();
				}

				uiFriendinfos[selectedIndex].gameObject.SetActive(true);
				StartCoroutine (OnTimeToDisable(selectedIndex));
			}
		}

		private IEnumerator OnTimeToDisable(int index)
		{
			// Each tap runs its own timer. Taps at 0 s and 0.5 s raise the count to 2; at 1.0 s it
			// falls to 1 and nothing closes, and at 1.5 s it reaches 0 and all panels close.
			showTooltipCount++;
			yield return new WaitForSeconds(1.0f);
			showTooltipCount--;

			if (showTooltipCount == 0)
			{
				for (int i = 0; i < uiFriendinfos.Length; ++i)
				{
					if (uiFriendinfos[i] != null)
					{
						uiFriendinfos[i].gameObject.SetActive (false);
					}
				}
				
				if (ResourceManager.instance != null)
				{    
					ResourceManager.instance.RequestActiveLobbyCharacterEffect ();
				}
				showTooltipCount = 0;
			}
		}

			#endregion
}
