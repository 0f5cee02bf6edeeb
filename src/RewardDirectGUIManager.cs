using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The directions a reward brings besides its popup: a reply queues them (after Init), and
/// PlayDirection shows them one after another over the screen, then raises
/// OnCompleteRewardDirectEvent. Only the lord's level-up is directed so far. A component of the GUI
/// root (GUIManager.rewardManager).
/// </summary>
public class RewardDirectGUIManager : MonoBehaviour
{
    /// <summary>
    /// A lord level-up to be shown: the levels before and after, and what the new level gives.
    /// </summary>
    public class LordLevelUpDirect
    {
        public int prevLevel;
        public int nextLevel;
        public int maxStamina;
        public int battlePoint;
        public int supportPoint;
    }

    public delegate void OnCompleteRewardDirectHandler();
    /// <summary>
    /// Raised once PlayDirection has shown every queued direction (at once when none was queued).
    /// </summary>
    public event OnCompleteRewardDirectHandler OnCompleteRewardDirectEvent;

    /// <summary>
    /// How long each direction shows, in seconds of game time.
    /// </summary>
    public float showSeconds = 2f;

    /// <summary>
    /// The level-up direction: active only while it shows. Its labels show the new level, the
    /// new maximum stamina and the battle and support mastery points.
    /// </summary>
    public GameObject uiLordLevelUp;
    public UILabel uiLordLevelLabel;
    public UILabel uiMaxStaminaLabel;
    public UILabel uiBattlePointLabel;
    public UILabel uiSupportPointLabel;

    /// <summary>
    /// Queued and not played yet, oldest first.
    /// </summary>
    [NonSerialized]
    public List<LordLevelUpDirect> waitingDirects = new List<LordLevelUpDirect>();

    /// <summary>
    /// The direction showing now, null when none.
    /// </summary>
    [NonSerialized]
    public LordLevelUpDirect currentDirect;

    public bool isPlaying
    {
        get { return playRoutine != null; }
    }

    private Coroutine playRoutine;

    private void Awake()
    {
        // The labels are parts of the level-up direction.
        foreach (UILabel label in new UILabel[] { uiLordLevelLabel, uiMaxStaminaLabel, uiBattlePointLabel, uiSupportPointLabel })
        {
            if (label != null && uiLordLevelUp != null)
                label.transform.SetParent(uiLordLevelUp.transform, false);
        }
        if (uiLordLevelUp != null)
            uiLordLevelUp.SetActive(false);
    }

    /// <summary>
    /// A new reward comes: what an earlier one queued and did not play is dropped.
    /// </summary>
    public void Init()
    {
        waitingDirects.Clear();
    }

    /// <summary>
    /// Queues the lord's level-up when the reward raised the level.
    /// </summary>
    public void LordLevelUpReward(int prevLevel, int nextLevel, int maxStamina, int battlePoint, int supportPoint)
    {
        if (nextLevel <= prevLevel)
            return;

        LordLevelUpDirect direct = new LordLevelUpDirect();
        direct.prevLevel = prevLevel;
        direct.nextLevel = nextLevel;
        direct.maxStamina = maxStamina;
        direct.battlePoint = battlePoint;
        direct.supportPoint = supportPoint;
        waitingDirects.Add(direct);
    }

    /// <summary>
    /// Shows the queued directions one after another, then raises OnCompleteRewardDirectEvent.
    /// With isSkip they are dropped unseen and the event is raised at once. While directions play,
    /// a new call adds its queue to theirs and the event is raised once, at the end.
    /// </summary>
    public void PlayDirection(bool isSkip)
    {
        if (isSkip)
        {
            waitingDirects.Clear();
            if (isPlaying == false)
                CompleteDirection();
            return;
        }

        if (isPlaying)
            return;

        if (waitingDirects.Count == 0)
        {
            CompleteDirection();
            return;
        }

        playRoutine = StartCoroutine(PlayDirects());
    }

    private IEnumerator PlayDirects()
    {
        while (waitingDirects.Count > 0)
        {
            currentDirect = waitingDirects[0];
            waitingDirects.RemoveAt(0);
            ShowLordLevelUp(currentDirect);

            yield return new WaitForSeconds(showSeconds);
        }

        playRoutine = null;
        CompleteDirection();
    }

    private void ShowLordLevelUp(LordLevelUpDirect direct)
    {
        if (uiLordLevelUp == null)
            return;

        if (uiLordLevelLabel != null)
            uiLordLevelLabel.text = direct.nextLevel.ToString();
        if (uiMaxStaminaLabel != null)
            uiMaxStaminaLabel.text = direct.maxStamina.ToString();
        if (uiBattlePointLabel != null)
            uiBattlePointLabel.text = direct.battlePoint.ToString();
        if (uiSupportPointLabel != null)
            uiSupportPointLabel.text = direct.supportPoint.ToString();
        uiLordLevelUp.SetActive(true);
    }

    private void CompleteDirection()
    {
        currentDirect = null;
        if (uiLordLevelUp != null)
            uiLordLevelUp.SetActive(false);

        if (OnCompleteRewardDirectEvent != null)
            OnCompleteRewardDirectEvent();
    }
}
