/*
 * Fills the lobby's world boss reward popup from the raid manager's current rank info and a grade
 * table cached once for all instances. Awake sets the fixed texts and hooks the close button, and
 * OnDestroy unhooks it. Each OpenWindow calls UpdateDisplay, which fills one row per grade from
 * the table, marks the row of the player's grade and shows the player's score and the next score.
 */
using System;
using UnityEngine;

/// <summary>
/// The world boss reward popup of the lobby: the grades a cycle's score can reach (the score grade
/// table, lowest first), each with the score it needs, the player's grade marked, and the score
/// the next grade needs. The cycle's reward follows the grade reached (claimed in the lobby when
/// the next cycle begins).
/// </summary>
public class WorldBossRewardInfoPopup : WindowGUI
{
    [SerializeField]
    private UILabel uiTitle;
    [SerializeField]
    private UILabel uiDesc;
    /// <summary>
    /// One row per grade, lowest first.
    /// </summary>
    [SerializeField]
    private GameObject[] uiGradeRows;
    [SerializeField]
    private UISprite[] uiGradeSprites;
    [SerializeField]
    private UISprite[] uiGradePlusSprites;
    [SerializeField]
    private UILabel[] uiNeedScores;
    [SerializeField]
    private GameObject[] uiMyGradeMarks;
    [SerializeField]
    private UILabel uiMyScoreTitle;
    [SerializeField]
    private UILabel uiMyScore;
    [SerializeField]
    private UILabel uiNextScore;
    [SerializeField]
    private UIButton uiCloseButton;

    /// <summary>
    /// Static cache shared by every popup, filled on first use by GetGradeTable and kept for the
    /// life of the process.
    /// </summary>
    private static WorldBossScoreGradeData[] gradeTable;

    protected override void Awake()
    {
        if (uiTitle != null)
            uiTitle.text = StringTableManager.GetString(UIText.WorldBossRewardInfoTitle);
        if (uiDesc != null)
            uiDesc.text = StringTableManager.GetString(UIText.WorldBossRewardInfoDesc);
        if (uiMyScoreTitle != null)
            uiMyScoreTitle.text = StringTableManager.GetString(UIText.WorldBossMyScoreText);
        if (uiCloseButton != null)
        {
            uiCloseButton.titleText = StringTableManager.GetString(UIText.Close);
            // Paired with the removal in OnDestroy so the listener never calls back into a
            // destroyed popup.
            UIEventListener.Get(uiCloseButton.gameObject).onClick += OnCloseButtonPressed;
        }
    }

    protected override void OnDestroy()
    {
        if (uiCloseButton != null)
            UIEventListener.Get(uiCloseButton.gameObject).onClick -= OnCloseButtonPressed;
    }

    public override bool OpenWindow()
    {
        bool result = base.OpenWindow();
        // Runs after the base open on every opening, so the rows and score reflect the rank info
        // as it stands at that moment.
        UpdateDisplay();
        return result;
    }

    /// <summary>
    /// Shows the grades and the player's score as they stand now.
    /// </summary>
    public void UpdateDisplay()
    {
        WorldBossRaidManager raid = WorldBossRaidManager.instance;
        long myScore = raid.myRankInfo.score;
        WorldBossScoreGradeType myGrade = raid.GetGradeTypeAsWorldBossScore(myScore);
        WorldBossScoreGradeData[] grades = GetGradeTable();

        // The number of rows, not the number of grades, bounds the loop. With 5 rows and 3 grades,
        // rows 3 and 4 are hidden; with 3 rows and 5 grades, the two highest grades are never
        // shown.
        int rowCount = uiGradeRows != null ? uiGradeRows.Length : 0;
        for (int i = 0; i < rowCount; ++i)
        {
            WorldBossScoreGradeData grade = i < grades.Length ? grades[i] : null;
            if (uiGradeRows[i] != null)
                uiGradeRows[i].SetActive(grade != null);
            if (uiGradeSprites != null && i < uiGradeSprites.Length && uiGradeSprites[i] != null)
                uiGradeSprites[i].gameObject.SetActive(grade != null);
            if (uiGradePlusSprites != null && i < uiGradePlusSprites.Length && uiGradePlusSprites[i] != null)
                uiGradePlusSprites[i].gameObject.SetActive(grade != null);
            if (uiNeedScores != null && i < uiNeedScores.Length && uiNeedScores[i] != null)
                uiNeedScores[i].gameObject.SetActive(grade != null);
            // A hidden row also turns off its mark, so a mark set by an earlier display cannot
            // stay visible.
            if (grade == null)
            {
                if (uiMyGradeMarks != null && i < uiMyGradeMarks.Length && uiMyGradeMarks[i] != null)
                    uiMyGradeMarks[i].SetActive(false);
                continue;
            }

            // The table stores the grade as a number; the cast keeps whatever value the table
            // holds.
            WorldBossScoreGradeType gradeType = (WorldBossScoreGradeType)grade.grade;
            if (uiGradeSprites != null && i < uiGradeSprites.Length && uiGradeSprites[i] != null)
                uiGradeSprites[i].spriteName = SpriteManager.GetSpriteAsWorldBossScoreGrade(gradeType);
            if (uiGradePlusSprites != null && i < uiGradePlusSprites.Length && uiGradePlusSprites[i] != null)
                uiGradePlusSprites[i].spriteName = SpriteManager.GetSpriteAsWorldBossScoreGradePlus(gradeType);
            if (uiNeedScores != null && i < uiNeedScores.Length && uiNeedScores[i] != null)
                uiNeedScores[i].text = string.Format(StringTableManager.GetString(UIText.StatInteger), grade.needScore);
            if (uiMyGradeMarks != null && i < uiMyGradeMarks.Length && uiMyGradeMarks[i] != null)
                uiMyGradeMarks[i].SetActive(myGrade != WorldBossScoreGradeType.None && gradeType == myGrade);
        }

        if (uiMyScore != null)
            uiMyScore.text = string.Format(StringTableManager.GetString(UIText.StatInteger), myScore);
        if (uiNextScore != null)
        {
            double nextScore = raid.GetNextScoreAsWorldBossScore(myScore);
            // A next score of 0 or less shows a dash. Otherwise the score is first formatted as an
            // integer, then placed into the next-score text.
            uiNextScore.text = nextScore <= 0 ? "-" : string.Format(StringTableManager.GetString(UIText.WorldBossNextScoreText), string.Format(StringTableManager.GetString(UIText.StatInteger), nextScore));
        }
    }

    private static WorldBossScoreGradeData[] GetGradeTable()
    {
        if (gradeTable == null)
        {
            // A failed or empty load is cached as an empty array, so every row is hidden and the
            // load is not retried.
            gradeTable = GameTable.Load<WorldBossScoreGradeData>("WorldBossScoreGradeTable") ?? new WorldBossScoreGradeData[0];
            // Sorts the cached array in place, once, by needScore, so row i holds the i-th lowest
            // grade whatever the order of the table file.
            Array.Sort(gradeTable, (a, b) => a.needScore.CompareTo(b.needScore));
        }
        return gradeTable;
    }

    private void OnCloseButtonPressed(GameObject go)
    {
        // Plays the cancel touch sound, then closes the window.
        SoundManager.PlayTouchSound(UITouchSoundType.ButtonCancel);
        CloseWindow();
    }
}
