/*
 * Announces a grade change with a tween. A caller fills the popup with SetGrade or SetArcadeGrade,
 * and OpenWindow then starts the tween. The tween completion callbacks use the isRankUp flag those
 * setters store. Begin completion plays an effect for promotions, and end completion closes the
 * window and requests its destruction.
 */
using System.Text;
using UnityEngine;

public class PVPGradeChangeInfoPopup : WindowGUI
{
	#region SerializeField
	[SerializeField] UILabel				uiGradeName;
	[SerializeField] UISprite				uiGradeIcon;
	[SerializeField] UILabel				uiMessage;
	[SerializeField] GameObject				tweenGameObject;
	/// <summary>
	/// Index 0 is switched on for promotions and index 1 for demotions.
	/// </summary>
	[SerializeField] TypesOnOff				gradeState;
	#endregion

	#region Private Members
	/// <summary>
	/// Written by the setters and read later by OnBeginTweenCompleted, so a setter must run before
	/// the tween begins.
	/// </summary>
	private bool							isRankUp;
	#endregion

	#region WindowGUI Methods
	protected override void Awake()
	{
	}

	protected override void OnEnable()
	{
	}

	protected override void OnDisable()
	{
	}

	protected override void OnDestroy()
	{
	}
	#endregion


	#region OpenWindow
	public override bool OpenWindow()
	{
		bool ret = base.OpenWindow();

		// The tween starts only after the base window has opened.
		AnimationUtil.PlayTween(tweenGameObject, true, 0, true);
		return ret;
	}
	#endregion

	#region Methods
	/// <summary>
	/// Missing grade data hides the name and icon, but the up or down state and message are still
	/// set.
	/// </summary>
	public void SetGrade(int grade, bool isUp)
	{
		isRankUp = isUp;

		PvPGradeGuide data = PvPGradeGuideManager.GetData(grade);
		if (data != null)
		{
			uiGradeName.gameObject.SetActive(true);
			uiGradeIcon.gameObject.SetActive(true);
			uiGradeName.text = data.gradeTitle;
			uiGradeIcon.atlas = AtlasManager.GetAtlasAsAtalsTableSprite(data.gradeIcon, string.Empty);
			uiGradeIcon.spriteName = SpriteManager.GetSpriteAsAtlasTableDisplay(data.gradeIcon, string.Empty);
		}
		else
		{
			uiGradeName.gameObject.SetActive(false);
			uiGradeIcon.gameObject.SetActive(false);
		}

		if (isRankUp)
		{
			gradeState.OnOnlyAtIndex(0);
			uiMessage.text = StringTableManager.GetString(UIText.PVPGradeUp);
		}
		else
		{
			gradeState.OnOnlyAtIndex(1);
			uiMessage.text = StringTableManager.GetString(UIText.PVPGradeDown);
		}
	}

	/// <summary>
	/// Demotions finish their begin tween without an effect.
	/// </summary>
	public void OnBeginTweenCompleted()
	{
		if (isRankUp)
			EffectManager.PlayUIEffect(EffectId.PVPNewSeasonOpen, uiMessage.gameObject, true, true);
	}

	/// <summary>
	/// Closes first, then asks through EventGenerator for the popup to be destroyed.
	/// </summary>
	public void OnEndTweenCompleted()
	{
		CloseWindow();
		EventGenerator.instance.UpdateGUI(GUIEventType.Destory, WindowType.PVPGradeChangeInfoPopup);
	}
	#endregion


	#region Arcade League
	/// <summary>
	/// Arena league changes shown here are always promotions, so the begin tween plays the effect.
	/// </summary>
	public void SetArcadeGrade(int grade)
	{
		isRankUp = true;

		ArenaLeagueData data = ArenaLeagueDataManager.GetData(grade);
		if (data != null)
		{
			uiGradeName.gameObject.SetActive(true);
			uiGradeIcon.gameObject.SetActive(true);
			uiGradeName.text = data.legueTitle;
			uiGradeIcon.atlas = AtlasManager.GetAtlasAsAtalsTableSprite(data.leagueIcon, string.Empty);
			uiGradeIcon.spriteName = SpriteManager.GetSpriteAsAtlasTableDisplay(data.leagueIcon, string.Empty);
		}
		else
		{
			uiGradeName.gameObject.SetActive(false);
			uiGradeIcon.gameObject.SetActive(false);
		}

		gradeState.OnOnlyAtIndex(0);
		uiMessage.text = StringTableManager.GetString(UIText.ArenaLeaguePromote);
	}
	#endregion
}
