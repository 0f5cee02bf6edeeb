/*
 * Fills one grade row in the scroll list with the grade icon, title and score requirement from a
 * grade guide entry.
 */
using UnityEngine;

public class PVPGradeRewardListItem : cUIScrollListBase
{
	#region SerializeField
	[SerializeField] UISprite				uiGradeIcon;
	[SerializeField] UILabel				uiGradeTitle;
	[SerializeField] UILabel				uiScoreRequirement;
	#endregion

	#region WindowGUI Methods
	void Awake()
	{
	}

	void OnEnable()
	{
	}

	void OnDisable()
	{
	}

	void Start()
	{
	}

	void OnDestroy()
	{
	}
	#endregion

	#region Methods
	/// <summary>
	/// Expects a non-null entry; the caller hides the row instead of calling this when the data is
	/// missing.
	/// </summary>
	public void UpdateReward(PvPGradeGuide gradeGuide)
	{
		uiGradeIcon.atlas = AtlasManager.GetAtlasAsAtalsTableSprite(gradeGuide.gradeIcon, string.Empty);
		uiGradeIcon.spriteName = SpriteManager.GetSpriteAsAtlasTableDisplay(gradeGuide.gradeIcon, string.Empty);
		uiGradeTitle.text = gradeGuide.gradeTitle;
		uiScoreRequirement.text = gradeGuide.gradeRequirment;
	}
	#endregion
}
