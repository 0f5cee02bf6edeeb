using System.Collections.Generic;

/// <summary>
/// The tag of a battle: a friend's hero (the mercenary) that a hero of the team can be swapped
/// for once. It keeps the mercenary hired for the battle starting now (its creature and gear, as
/// the start reply gave them) and, once the tag has happened, the hero that was tagged out. That
/// hero stays on the stage but takes no turns; it is kept off the field while the mercenary fights.
/// </summary>
public class TagManager
{
    public delegate void OnChangeTagStatusHandler(TagManager tagManager);

    /// <summary>
    /// Raised when the mercenary or the tag state changes (hire, clear, restore, resume), for the
    /// friend tag button.
    /// </summary>
    public event OnChangeTagStatusHandler OnChangeTagStatusEvent;

    /// <summary>
    /// The friend who lent the mercenary; null when no mercenary was hired for this battle.
    /// </summary>
    public FriendInfo mercenaryFriendInfo;

    /// <summary>
    /// The mercenary's hero; null when no mercenary was hired. A player spawned with the
    /// "MercenaryTag" tag takes this as its item data.
    /// </summary>
    public InventoryCreatureData mercenaryCreatureData;

    public CostumeInfo_forFriend mercenaryCostume;
    public List<CostumeInfo_forFriend> mercenaryCostumes = new List<CostumeInfo_forFriend>();
    public List<EquipmentInfo_forFriend> mercenaryEquipments = new List<EquipmentInfo_forFriend>();
    public List<SoulGearInfo> mercenarySoulGears = new List<SoulGearInfo>();
    public List<SoulGearInfo> mercenaryAllSoulGears = new List<SoulGearInfo>();
    public List<RuneInfo_forFriend> mercenaryRunes = new List<RuneInfo_forFriend>();

    /// <summary>
    /// Whether the mercenary has been tagged in during this battle (a tag is used once).
    /// </summary>
    public bool isTagged;

    /// <summary>
    /// The hero the mercenary replaced; null before the tag (and when the snapshot kept none).
    /// </summary>
    public Character tagOuttedOriginalCharacter;

    /// <summary>
    /// Set while a battle runs (after ResumeGame), cleared when the next battle's mercenary is set.
    /// </summary>
    public bool isPlaying;

    /// <summary>
    /// A battle with a mercenary starts: keeps the friend, its hero (the friend's
    /// firstCreatureData, which the start reply has set) and the gear lists, and clears the tag
    /// state of the previous battle. Null lists are kept as empty ones.
    /// </summary>
    public void SetFriendInfoForMercenary(FriendInfo friend, CostumeInfo_forFriend costume, List<CostumeInfo_forFriend> costumes,
        List<EquipmentInfo_forFriend> equipments, List<SoulGearInfo> soulGears, List<SoulGearInfo> allSoulGears, List<RuneInfo_forFriend> runes)
    {
        ResetTagStatus();

        mercenaryFriendInfo = friend;
        mercenaryCreatureData = friend != null ? friend.firstCreatureData : null;
        mercenaryCostume = costume;
        mercenaryCostumes = costumes != null ? new List<CostumeInfo_forFriend>(costumes) : new List<CostumeInfo_forFriend>();
        mercenaryEquipments = equipments != null ? new List<EquipmentInfo_forFriend>(equipments) : new List<EquipmentInfo_forFriend>();
        mercenarySoulGears = soulGears != null ? new List<SoulGearInfo>(soulGears) : new List<SoulGearInfo>();
        mercenaryAllSoulGears = allSoulGears != null ? new List<SoulGearInfo>(allSoulGears) : new List<SoulGearInfo>();
        mercenaryRunes = runes != null ? new List<RuneInfo_forFriend>(runes) : new List<RuneInfo_forFriend>();

        RaiseChangeTagStatus();
    }

    /// <summary>
    /// A battle without a mercenary starts: forgets the mercenary and the previous tag state.
    /// </summary>
    public void ClearFriendInfoForMercenary()
    {
        ResetTagStatus();

        mercenaryFriendInfo = null;
        mercenaryCreatureData = null;
        mercenaryCostume = null;
        mercenaryCostumes.Clear();
        mercenaryEquipments.Clear();
        mercenarySoulGears.Clear();
        mercenaryAllSoulGears.Clear();
        mercenaryRunes.Clear();

        RaiseChangeTagStatus();
    }

    /// <summary>
    /// Takes back the tag of a battle being restored from its snapshot: a tag was in progress
    /// (tagStatus is saved only then), and tagOuttedOriginalCharacter is the hero spawned again
    /// from the snapshot, outside the camps. A null tagStatus means no tag and changes nothing.
    /// </summary>
    public void RestoreTagStatusInfo(GameSnapShotSystem.InGameSnapInfo.StageMiscSnapInfo.TagStatusSnapInfo tagStatus, Character tagOuttedOriginalCharacter)
    {
        if (tagStatus == null)
            return;

        isTagged = true;
        this.tagOuttedOriginalCharacter = tagOuttedOriginalCharacter;

        RaiseChangeTagStatus();
    }

    /// <summary>
    /// The restored battle goes on: the tagged-out hero is kept off the field (it shares its tile
    /// with the mercenary and takes no turns) and the tag button is told the state.
    /// </summary>
    public void ResumeGame()
    {
        isPlaying = true;

        if (isTagged && tagOuttedOriginalCharacter != null)
            tagOuttedOriginalCharacter.gameObject.SetActive(false);

        RaiseChangeTagStatus();
    }

    private void ResetTagStatus()
    {
        isTagged = false;
        tagOuttedOriginalCharacter = null;
        isPlaying = false;
    }

    private void RaiseChangeTagStatus()
    {
        OnChangeTagStatusHandler handler = OnChangeTagStatusEvent;
        if (handler != null)
            handler(this);
    }
}
