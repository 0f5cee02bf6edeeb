using UnityEngine;

/// <summary>
/// The two teams of a versus battle (PVP, arcade, dimension break) side by side: one icon a
/// member, the player's camp and the opponent's. The member whose turn it is and the one whose
/// turn comes next are marked (UpdateCreatureIconAsInTurn, by their instance ids), and members
/// that have left the stage are marked down.
/// </summary>
public class PVPVSInfoGUI : InGamePanelGUI
{
    public UISprite[] uiMyIcons;
    public GameObject[] uiMyTurnMarks;
    public GameObject[] uiMyNextMarks;
    public GameObject[] uiMyDeadMarks;
    public UISprite[] uiOpponentIcons;
    public GameObject[] uiOpponentTurnMarks;
    public GameObject[] uiOpponentNextMarks;
    public GameObject[] uiOpponentDeadMarks;

    [System.NonSerialized]
    public bool isPlaying;

    private Character[] myMembers;
    private Character[] opponentMembers;

    /// <summary>
    /// Instance id of the member marked in turn (-1 for none) and of the one marked next.
    /// </summary>
    [System.NonSerialized]
    public int inTurnInstanceId = -1;
    [System.NonSerialized]
    public int nextInstanceId = -1;

    protected override void Awake()
    {
        myMembers = new Character[uiMyIcons.Length];
        opponentMembers = new Character[uiOpponentIcons.Length];
    }

    public void StartGame()
    {
        isPlaying = true;
        System.Array.Clear(myMembers, 0, myMembers.Length);
        System.Array.Clear(opponentMembers, 0, opponentMembers.Length);

        if (GameStage.instance.allCamps != null)
        {
            foreach (Camp camp in GameStage.instance.allCamps)
            {
                if (camp == null)
                    continue;

                if (camp.campType == GameCampType.User)
                    FillMembers(camp, myMembers);
                else if (camp.campType == GameCampType.Opponent0)
                    FillMembers(camp, opponentMembers);
            }
        }

        inTurnInstanceId = -1;
        nextInstanceId = -1;
        ShowPanel();
        Refresh();
    }

    public void EndGame()
    {
        isPlaying = false;
        inTurnInstanceId = -1;
        nextInstanceId = -1;
        Refresh();
    }

    /// <summary>
    /// Marks the member whose turn it is (-1 for none) and the one whose turn comes next.
    /// </summary>
    public void UpdateCreatureIconAsInTurn(int currentInstanceId, int nextInstanceId)
    {
        inTurnInstanceId = currentInstanceId;
        this.nextInstanceId = nextInstanceId;
        Refresh();
    }

    private static void FillMembers(Camp camp, Character[] slots)
    {
        int index = 0;
        foreach (Character member in camp)
        {
            if (index >= slots.Length)
                break;
            if (member == null)
                continue;

            slots[index++] = member;
        }
    }

    private void Refresh()
    {
        RefreshSide(myMembers, uiMyIcons, uiMyTurnMarks, uiMyNextMarks, uiMyDeadMarks);
        RefreshSide(opponentMembers, uiOpponentIcons, uiOpponentTurnMarks, uiOpponentNextMarks, uiOpponentDeadMarks);
    }

    private void RefreshSide(Character[] members, UISprite[] icons, GameObject[] turnMarks, GameObject[] nextMarks, GameObject[] deadMarks)
    {
        for (int i = 0; i < icons.Length; i++)
        {
            Character member = i < members.Length ? members[i] : null;
            bool hasMember = member != null;
            icons[i].gameObject.SetActive(hasMember);

            bool isOut = hasMember && (member.DropOut || member.isDie || member.stats.IsDead());
            bool isInTurn = hasMember && isPlaying && member.instanceID == inTurnInstanceId;
            bool isNext = hasMember && isPlaying && isInTurn == false && member.instanceID == nextInstanceId;

            if (hasMember)
                icons[i].spriteName = GetCharacterIcon(member);

            turnMarks[i].SetActive(isInTurn);
            nextMarks[i].SetActive(isNext);
            deadMarks[i].SetActive(isOut);
        }
    }
}
