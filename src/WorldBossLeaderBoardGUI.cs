/*
 * Fills a fixed set of ranking rows from the rank lists that WorldBossRaidManager holds, picking
 * the list by the selected tab. SelectTab records the tab, lights its button and redraws.
 * OpenWindow always starts on Current before sending the request, so the rows first show whatever
 * list the manager already holds. Every tab click and every rank reply ends in UpdateDisplay,
 * which reads the manager afresh each time. The popup keeps no copy of the rankings, only the
 * chosen tab.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The world boss ranking popup of the lobby: the ranking of the cycle or of the previous cycle
/// (tabs), each row a rank, a lord's name and level and a score, and the player's own rank, score
/// and grade out of the players ranked. Opening it asks the server for the ranking of the cycle
/// (SendGetWorldBossRank); the rows are shown again when it answers
/// (WorldBossEvent.WorldBossGetWorldBossRankInfo).
/// </summary>
public class WorldBossLeaderBoardGUI : WorldBossPopupBaseGUI
{
    public enum RankTab
    {
        Current,
        Previous,
    }

    [SerializeField]
    private SpriteOnOff uiCurrentTab;
    [SerializeField]
    private SpriteOnOff uiPreviousTab;
    /// <summary>
    /// One row per rank shown, from the top.
    /// </summary>
    [SerializeField]
    private GameObject[] uiRankRows;
    [SerializeField]
    private UILabel[] uiRankLabels;
    [SerializeField]
    private UILabel[] uiNameLabels;
    [SerializeField]
    private UILabel[] uiScoreLabels;
    [SerializeField]
    private GameObject uiEmptyNotice;
    [SerializeField]
    private UILabel uiMyRankTitle;
    [SerializeField]
    private UILabel uiMyRank;
    [SerializeField]
    private UILabel uiMyScoreTitle;
    [SerializeField]
    private UILabel uiMyScore;
    [SerializeField]
    private UISprite uiMyGradeSprite;

    /// <summary>
    /// Starts at Current; OnTabPressed compares a click against it so that the tab already chosen
    /// is ignored.
    /// </summary>
    private RankTab selectedTab = RankTab.Current;

    protected override UIText TitleText
    {
        get { return UIText.WorldBossRankInfoTitle; }
    }

    protected override void Awake()
    {
        base.Awake();
        if (uiMyRankTitle != null)
            uiMyRankTitle.text = StringTableManager.GetString(UIText.WorldBossMyRankText);
        if (uiMyScoreTitle != null)
            uiMyScoreTitle.text = StringTableManager.GetString(UIText.WorldBossMyScoreText);

        if (uiCurrentTab != null)
        {
            uiCurrentTab.SetLabel(StringTableManager.GetString(UIText.WorldBossCurrentRanking));
            // Both tabs share one handler, and OnTabPressed tells them apart by the clicked
            // GameObject.
            UIEventListener.Get(uiCurrentTab.gameObject).onClick += OnTabPressed;
        }
        if (uiPreviousTab != null)
        {
            uiPreviousTab.SetLabel(StringTableManager.GetString(UIText.WorldBossPreviousRanking));
            UIEventListener.Get(uiPreviousTab.gameObject).onClick += OnTabPressed;
        }
    }

    protected override void OnDestroy()
    {
        // Removes the click handlers that Awake added, before the base teardown runs.
        if (uiCurrentTab != null)
            UIEventListener.Get(uiCurrentTab.gameObject).onClick -= OnTabPressed;
        if (uiPreviousTab != null)
            UIEventListener.Get(uiPreviousTab.gameObject).onClick -= OnTabPressed;
        base.OnDestroy();
    }

    /// <summary>
    /// Opens on the cycle's ranking as last known and asks the server for the new one.
    /// </summary>
    public override bool OpenWindow()
    {
        bool result = base.OpenWindow();
        // Selecting before the request shows the held list at once; the server's answer later
        // reaches OnUpdateWorldBoss, which redraws.
        SelectTab(RankTab.Current);
        NetworkManager.instance.SendGetWorldBossRank(WorldBossRaidManager.instance.worldBossRaidInfo.cycleNo);
        return result;
    }

    public void SelectTab(RankTab tab)
    {
        selectedTab = tab;
        if (uiCurrentTab != null)
            uiCurrentTab.state = tab == RankTab.Current ? ButtonState.On : ButtonState.Off;
        if (uiPreviousTab != null)
            uiPreviousTab.state = tab == RankTab.Previous ? ButtonState.On : ButtonState.Off;
        UpdateDisplay();
    }

    /// <summary>
    /// Shows the ranking of the tab chosen and the player's own.
    /// </summary>
    public void UpdateDisplay()
    {
        WorldBossRaidManager raid = WorldBossRaidManager.instance;
        // A null list is handled below like an empty one.
        List<WorldBossPacketStructure.RankInfo> rankList = selectedTab == RankTab.Current ? raid.currentRankInfoList : raid.prevRankInfoList;

        // The rows placed in the scene cap how many ranks show: with 5 rows and 8 ranks, ranks
        // past the fifth are not drawn; with 3 ranks, rows 4 and 5 are hidden.
        int rowCount = uiRankRows != null ? uiRankRows.Length : 0;
        for (int i = 0; i < rowCount; ++i)
        {
            // Null marks a row without a rank, which hides the row and its labels and skips
            // filling them.
            WorldBossPacketStructure.RankInfo rankInfo = rankList != null && i < rankList.Count ? rankList[i] : null;
            if (uiRankRows[i] != null)
                uiRankRows[i].SetActive(rankInfo != null);
            SetActive(uiRankLabels, i, rankInfo != null);
            SetActive(uiNameLabels, i, rankInfo != null);
            SetActive(uiScoreLabels, i, rankInfo != null);
            if (rankInfo == null)
                continue;

            // A rank of zero or below shows as a dash, as for the player's own rank further down.
            SetText(uiRankLabels, i, rankInfo.rank <= 0 ? "-" : GameRule.instance.GetRankingString(rankInfo.rank));
            // The level text comes first, then the nickname, separated by a space.
            SetText(uiNameLabels, i, string.Format("{0} {1}", string.Format(StringTableManager.GetString(UIText.InGameLevel), rankInfo.lord_level), rankInfo.nick_name));
            SetText(uiScoreLabels, i, string.Format(StringTableManager.GetString(UIText.StatInteger), rankInfo.score));
        }

        if (uiEmptyNotice != null)
            uiEmptyNotice.SetActive(rankList == null || rankList.Count == 0);

        WorldBossPacketStructure.RankInfo myRank = raid.myRankInfo;
        if (uiMyRank != null)
        {
            // The player's rank is shown against totalRankCount, for example rank 3 of 120 through
            // the WorldBossRankOfTotal format.
            uiMyRank.text = myRank.rank <= 0
                ? "-"
                : string.Format(StringTableManager.GetString(UIText.WorldBossRankOfTotal), GameRule.instance.GetRankingString(myRank.rank), raid.totalRankCount);
        }
        if (uiMyScore != null)
            uiMyScore.text = string.Format(StringTableManager.GetString(UIText.StatInteger), myRank.score);
        if (uiMyGradeSprite != null)
            uiMyGradeSprite.spriteName = SpriteManager.GetSpriteAsWorldBossScoreGrade(raid.GetGradeTypeAsWorldBossScore(myRank.score));
    }

    /// <summary>
    /// SetActive and SetText accept a null array, a short array or a missing label, so the label
    /// arrays may be shorter than uiRankRows.
    /// </summary>
    private static void SetActive(UILabel[] labels, int index, bool active)
    {
        if (labels != null && index < labels.Length && labels[index] != null)
            labels[index].gameObject.SetActive(active);
    }

    private static void SetText(UILabel[] labels, int index, string text)
    {
        if (labels != null && index < labels.Length && labels[index] != null)
            labels[index].text = text;
    }

    protected override void OnUpdateWorldBoss(WorldBossEvent worldBossEvent)
    {
        // Only the rank reply redraws; other world boss events leave the rows as they are.
        if (worldBossEvent == WorldBossEvent.WorldBossGetWorldBossRankInfo)
            UpdateDisplay();
    }

    private void OnTabPressed(GameObject go)
    {
        // Any click that does not come from the Previous tab counts as Current.
        RankTab tab = (uiPreviousTab != null && go == uiPreviousTab.gameObject) ? RankTab.Previous : RankTab.Current;
        // Clicking the tab already chosen does nothing, not even a sound.
        if (tab == selectedTab)
            return;

        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
        SelectTab(tab);
    }
}
