using UnityEngine;

/// <summary>
/// The cooperation direction of the user's attacks: when a battle starts the portraits of the
/// attacker and of its camp mates still standing slide in, each hit (by the data id of the one who
/// hits) makes its portrait swell and counts, a critical hit shows the critical mark, and at the
/// end of the turn the portraits slide out and the direction closes.
/// </summary>
public class CoopPlayDirectionGUI : InGamePanelGUI
{
    public const float SlideTime = 0.25f;
    public const float HitTime = 0.15f;

    /// <summary>
    /// How far off the screen edge the portraits wait.
    /// </summary>
    public static readonly Vector3 SlideOffset = new Vector3(-400f, 0f, 0f);

    public GameObject uiSlotRoot;
    public UISprite[] uiPortraitSprites;
    public UILabel[] uiNameLabels;
    public UILabel[] uiHitCountLabels;
    public GameObject uiCriticalMark;

    private int[] slotDataIds;
    private int[] hitCounts;

    [System.NonSerialized]
    public bool isInBattle;

    protected override void Awake()
    {
        slotDataIds = new int[uiPortraitSprites.Length];
        hitCounts = new int[uiPortraitSprites.Length];
        ClearSlots();
    }

    /// <summary>
    /// A character's turn begins: no direction from the turn before is left.
    /// </summary>
    public void StartTurn()
    {
        isInBattle = false;
        ClearSlots();
        uiSlotRoot.transform.localPosition = SlideOffset;
    }

    /// <summary>
    /// The user's character attacks: its portrait and those of its camp mates still standing
    /// slide in.
    /// </summary>
    public void StartBattle()
    {
        ClearSlots();

        Character attacker = GameStage.instance.currentMember;
        int index = 0;
        if (attacker != null)
        {
            SetSlot(index++, attacker);

            if (attacker.camp != null)
            {
                foreach (Character member in attacker.camp)
                {
                    if (index >= uiPortraitSprites.Length)
                        break;
                    if (member == null || member == attacker || member.DropOut || member.stats.IsDead())
                        continue;

                    SetSlot(index++, member);
                }
            }
        }

        isInBattle = true;
        ShowPanel();
        Slide(SlideOffset, Vector3.zero, false);
    }

    public void PlayHitTween(int dataID, bool isCritical)
    {
        int index = System.Array.IndexOf(slotDataIds, dataID);
        if (index < 0 || uiPortraitSprites[index].gameObject.activeSelf == false)
            return;

        hitCounts[index]++;
        uiHitCountLabels[index].gameObject.SetActive(true);
        uiHitCountLabels[index].text = string.Format(StringTableManager.GetString(UIText.InGameHitCount), hitCounts[index]);

        TweenScale hit = UITweener.Begin<TweenScale>(uiPortraitSprites[index].gameObject, HitTime);
        hit.from = isCritical ? new Vector3(1.5f, 1.5f, 1f) : new Vector3(1.2f, 1.2f, 1f);
        hit.to = Vector3.one;

        uiCriticalMark.SetActive(isCritical);
    }

    /// <summary>
    /// The turn ends: the portraits slide out and the direction closes.
    /// </summary>
    public void PlayExitTween()
    {
        isInBattle = false;
        if (isOpened == false || gameObject.activeInHierarchy == false)
            return;

        Slide(Vector3.zero, SlideOffset, true);
    }

    private void Slide(Vector3 from, Vector3 to, bool isCloseAtEnd)
    {
        TweenPosition slide = UITweener.Begin<TweenPosition>(uiSlotRoot, SlideTime);
        slide.from = from;
        slide.to = to;
        slide.value = from;
        if (isCloseAtEnd)
            slide.AddOnFinished(OnExitFinished);
    }

    private void OnExitFinished()
    {
        if (isInBattle == false)
            CloseWindow();
    }

    private void SetSlot(int index, Character member)
    {
        slotDataIds[index] = member.data.dataId;
        uiPortraitSprites[index].gameObject.SetActive(true);
        uiPortraitSprites[index].spriteName = GetCharacterIcon(member);
        uiPortraitSprites[index].transform.localScale = Vector3.one;
        uiNameLabels[index].gameObject.SetActive(true);
        uiNameLabels[index].text = GetCharacterName(member);
    }

    private void ClearSlots()
    {
        for (int i = 0; i < uiPortraitSprites.Length; i++)
        {
            slotDataIds[i] = Global.INVALID_VALUE;
            hitCounts[i] = 0;
            uiPortraitSprites[i].gameObject.SetActive(false);
            uiNameLabels[i].gameObject.SetActive(false);
            uiHitCountLabels[i].gameObject.SetActive(false);
        }
        uiCriticalMark.SetActive(false);
    }
}
