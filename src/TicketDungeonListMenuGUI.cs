/*
 * Runs the ticket dungeon lobby window. InitData must be called before OpenWindow, because it
 * loads the ticket data and creates the dungeon list that OpenWindow's UpdateDisplay reads.
 * OpenWindow opens the lord info bar as this menu's header and wires the NPC, help and enter
 * buttons, which CloseWindow unhooks again. The lobby shows an NPC picture, an NPC comment that
 * rotates every seven seconds or when the NPC is tapped, a background chosen by ticket type, and
 * the dungeons sharing the ticket dungeon's dgNo. A first-visit dialog is shown until its script
 * ends, after which a saved flag suppresses it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TicketDungeonListMenuGUI : WindowGUI
{
   [SerializeField]
   private UILabel uiRegionName;

   [SerializeField]
   private UISprite[] uiNPCIllust;

   [SerializeField]
   private TypesOnOff uiTicketTypeObject;

   [SerializeField]
   private UISprite[] uiLobbyBg;

   [SerializeField]
   private UILabel uiNPCComment;

   [SerializeField]
   private UIButton uiHelpPageBtn;

   [SerializeField]
   private UIButton[] uiEnterBtn;

   [SerializeField]
   private UILabel uiTicketDungeonDesc;

   [SerializeField]
   private UITweener uiNPCCommentTween;

   /// <summary>
   /// Ticket row chosen by InitData; every display method dereferences it.
   /// </summary>
   private TicketData currentTicketData;

   /// <summary>
   /// Dungeons listed by this lobby, indexed in parallel with uiEnterBtn.
   /// </summary>
   private List<DungeonData> currrentDungeonDataList;

   private List<UIListItem> scrollItems = new List<UIListItem>();

   private const float commentChangeTime = 7f;

   /// <summary>
   /// Compared in Update against the seven-second interval; every comment change resets it.
   /// </summary>
   private DateTime lastCommentChangedTime = DateTime.MinValue;

   /// <summary>
   /// Index of the comment shown last, used to avoid repeating it; -1 before any pick.
   /// </summary>
   private int lastCommentIndex = -1;
      
   private bool _isHelpPageFirst;

   private bool isHelpPageFirst
   {
      // Re-reads the save file on every access until a stored true is found, then latches true
      // without touching storage again.
      get
      {
         if (!_isHelpPageFirst)
         {
            string path = UtilFunc.SFWSaveFilePath(SFWSaveDataType.SFWUserData, "ShowTicketDungeonHelpPage");
            if (ES2.Exists(path) && ES2.Load<bool>(path))
            {
               _isHelpPageFirst = true;
            }
         }
         return _isHelpPageFirst;
      }
   }

   private string GuideNPCIllust;
   private string GuideNPCName;
   /// <summary>
   /// String table ids of the first-visit dialog lines, loaded in this order into GuideStrings.
   /// </summary>
   private int[] GuideStringIds = new int[]
   {
      9825,
      9826,
      9827,
      9828,
      9829
   };
   private List<string> GuideStrings;


   protected override void Awake()
   {
      // Each enter button is titled by its position, so array order fixes which difficulty title
      // it gets; missing entries are skipped.
      if (uiEnterBtn != null)
      {
         if (uiEnterBtn.Length >= 1 && uiEnterBtn[0] != null)
         {
            uiEnterBtn[0].titleText = StringTableManager.GetString(UIText.Normal);
         }
         if (uiEnterBtn.Length >= 2 && uiEnterBtn[1] != null)
         {
            uiEnterBtn[1].titleText = StringTableManager.GetString(UIText.Hard);
         }
         if (uiEnterBtn.Length >= 3 && uiEnterBtn[2] != null)
         {
            uiEnterBtn[2].titleText = StringTableManager.GetString(UIText.Hell);
         }
         if (uiEnterBtn.Length >= 4 && uiEnterBtn[3] != null)
         {
            uiEnterBtn[3].titleText = StringTableManager.GetString(UIText.Chaos);
         }
      }
      if (uiTicketDungeonDesc != null)
      {
         uiTicketDungeonDesc.text = StringTableManager.GetString(UIText.TicketDungeonDesc);
      }
      InitGuideProcessData();
   }

   /// <summary>
   /// These four overrides are empty and do not call the base, so WindowGUI's own OnEnable,
   /// OnDisable, Start and OnDestroy never run for this window.
   /// </summary>
   protected override void OnEnable()
   {
   }

   protected override void OnDisable()
   {
   }

   protected override void Start()
   {
   }

   protected override void OnDestroy()
   {
   }

   public override bool OpenWindow()
   {
      bool result = base.OpenWindow();
      // The lord info window serves as this menu's header. Its close and home buttons both route
      // to OnCloseButtonPressed until CloseWindow removes them.
      LordInfoGUI lordInfoGUI = GUIManager.instance.GetWindow(WindowType.LordInfo) as LordInfoGUI;
      lordInfoGUI.OpenWindow();
      lordInfoGUI.InitAsMenu(MenuType.TicketDungeonListMenu);
      lordInfoGUI.AddOnCloseButtonInLordInfoEvent(OnCloseButtonPressed);
      lordInfoGUI.OnHomeButtonInLordInfoEvent += OnCloseButtonPressed;
      // Tapping either NPC illustration picks a new comment at once.
      if (uiNPCIllust != null)
      {
         for (int i = 0; i < uiNPCIllust.Length; i++)
         {
            if (uiNPCIllust[i] != null)
            {
               UIEventListener.Get(uiNPCIllust[i].gameObject).onClick += UpdateNPCComment;
            }
         }
      }
      if (uiHelpPageBtn != null)
      {
         UIEventListener.Get(uiHelpPageBtn.gameObject).onClick += OnClickHelpPageBtn;
      }
      if (uiEnterBtn != null)
      {
         for (int i = 0; i < uiEnterBtn.Length; i++)
         {
            if (uiEnterBtn[i] != null)
            {
               UIEventListener.Get(uiEnterBtn[i].gameObject).onClick += OnClickEnterBtn;
            }
         }
      }
      UpdateDisplay();
      // The tutorial runs only when no flag has been saved at all; EndTutorial writes the flag
      // once the dialog script finishes.
      string path = UtilFunc.SFWSaveFilePath(SFWSaveDataType.SFWUserData, "ShowTicketDungeonHelpPage");
      if (!ES2.Exists(path))
      {
         ShowTutorial();
      }
      return result;
   }

   public override bool CloseWindow()
   {
      // Mirrors each subscription made in OpenWindow, so repeated open and close cycles do not
      // stack handlers.
      LordInfoGUI lordInfoGUI = GUIManager.instance.GetWindow(WindowType.LordInfo) as LordInfoGUI;
      lordInfoGUI.SubOnCloseButtonInLordInfoEvent(OnCloseButtonPressed);
      lordInfoGUI.OnHomeButtonInLordInfoEvent -= OnCloseButtonPressed;
      lordInfoGUI.CloseWindow();
      if (uiNPCIllust != null)
      {
         for (int i = 0; i < uiNPCIllust.Length; i++)
         {
            if (uiNPCIllust[i] != null)
            {
               UIEventListener.Get(uiNPCIllust[i].gameObject).onClick -= UpdateNPCComment;
            }
         }
      }
      if (uiHelpPageBtn != null)
      {
         UIEventListener.Get(uiHelpPageBtn.gameObject).onClick -= OnClickHelpPageBtn;
      }
      if (uiEnterBtn != null)
      {
         for (int i = 0; i < uiEnterBtn.Length; i++)
         {
            if (uiEnterBtn[i] != null)
            {
               UIEventListener.Get(uiEnterBtn[i].gameObject).onClick -= OnClickEnterBtn;
            }
         }
      }
      return base.CloseWindow();
   }

   protected override void Update()
   {
      // Rotates the comment once more than seven seconds have passed since the last change,
      // whether that change came from this timer or from a tap.
      if ((DateTime.Now - lastCommentChangedTime).TotalSeconds > 7.0)
      {
         UpdateNPCComment(null);
      }
   }

   public void InitData(int ticketId, long mailIdx)
   {
      // Looks up the ticket by id in column 0 and pins the current region to a fixed region id.
      currentTicketData = TicketDataManager.GetDataWithValue(0, ticketId);
      DungeonManager.instance.SetCurrentRegion(2384);
      // Created lazily and cleared, so the list exists before OpenWindow's UpdateDisplay fills it.
      if (currrentDungeonDataList == null)
      {
         currrentDungeonDataList = new List<DungeonData>();
      }
      currrentDungeonDataList.Clear();
      // The mail index is stored on the shared DungeonTicketManager rather than in this window.
      DungeonTicketManager.instance.ticketMailIdx = mailIdx;
   }

   private void InitGuideProcessData()
   {
      GuideNPCIllust = "GUI_TicketDungeon_Npc";
      GuideNPCName = StringTableManager.GetStringAtValue(9824);
      // Guide lines are resolved only once; later calls keep the cached list.
      if (GuideStrings == null)
      {
         GuideStrings = new List<string>();
         for (int i = 0; i < GuideStringIds.Length; i++)
         {
            GuideStrings.Add(StringTableManager.GetStringAtValue(GuideStringIds[i]));
         }
      }
   }

   public void UpdateDisplay()
   {
      UpdateNPCIllust();
      UpdateNPCComment();
      UpdateBgIllust();
      UpdateDungeonListData();
   }

   private void UpdateNPCIllust()
   {
      // An empty or "-1" graphic name shows the default illustration in slot 0. Any other name
      // shows slot 1 with that sprite, taken from the player icon atlas first and from the monster
      // icon atlas if that returns none.
      string text = currentTicketData.graphicPrefeb;
      if (string.IsNullOrEmpty(text) || text.Equals("-1"))
      {
         uiNPCIllust[0].gameObject.SetActive(value: true);
         uiNPCIllust[1].gameObject.SetActive(value: false);
      }
      else
      {
         uiNPCIllust[0].gameObject.SetActive(value: false);
         uiNPCIllust[1].gameObject.SetActive(value: true);
         uiNPCIllust[1].atlas = AtlasManager.GetAtlasAsCreatureIcon(AtlasType.PlayerIcon, text);
         if (uiNPCIllust[1].atlas == null)
         {
            uiNPCIllust[1].atlas = AtlasManager.GetAtlasAsCreatureIcon(AtlasType.MonsterIcon, text);
         }
         uiNPCIllust[1].spriteName = text;
      }
   }

   private void UpdateNPCComment(GameObject go = null)
   {
      // Restarts the comment tween from its beginning, so each new comment animates in.
      if (uiNPCCommentTween != null)
      {
         uiNPCCommentTween.ResetToBeginning();
         uiNPCCommentTween.PlayForward();
      }
      List<int> list = new List<int>();
      // Comment string ids sit in ticket value indices 8 to 12. Reading stops at the first -1, so
      // there are at most five ids.
      for (int i = 8; i < 13; i++)
      {
         int num = (int)currentTicketData.GetValueAtIndex(i);
         if (num == -1)
         {
            break;
         }
         list.Add(num);
      }
      // With no ids the bubble is hidden and lastCommentChangedTime is left unchanged, so Update
      // calls this again on every frame.
      if (list.Count == 0)
      {
         uiNPCComment.gameObject.SetActive(value: false);
         return;
      }
      int num2 = lastCommentIndex;
      // With more than one comment, random picks repeat until one differs from the last shown;
      // with exactly one, index 0 is used.
      if (list.Count > 1)
      {
         while (num2 == lastCommentIndex)
         {
            num2 = UtilFunc.RandomRange(0, list.Count - 1);
         }
      }
      else
      {
         num2 = 0;
      }
      lastCommentIndex = num2;
      uiNPCComment.gameObject.SetActive(value: true);
      uiNPCComment.text = StringTableManager.GetStringAtValue(list[lastCommentIndex]);
      lastCommentChangedTime = DateTime.Now;
   }

   private void UpdateBgIllust()
   {
      // The ticket's dungeon decides the ticket type, which indexes both uiLobbyBg and
      // uiTicketTypeObject.
      DungeonData dataWithValue = DungeonDataManager.GetDataWithValue(0, currentTicketData.dgId);
      TicketType ticketType = DungeonTicketManager.instance.GetTicketType(dataWithValue);
      if (uiLobbyBg == null || uiLobbyBg[(int)ticketType] == null)
      {
         return;
      }
      uiLobbyBg[(int)ticketType].atlas = AtlasManager.GetAtlasAsAtalsTableSprite(currentTicketData.background);
      // If the background atlas cannot be found, the method stops before toggling visibility, so
      // the previous background stays shown.
      if (uiLobbyBg[(int)ticketType].atlas == null)
      {
         return;
      }
      uiLobbyBg[(int)ticketType].spriteName = SpriteManager.GetSpriteAsAtlasTableDisplay(currentTicketData.background);
      // Only the background for this ticket type stays active.
      for (int i = 0; i < uiLobbyBg.Length; i++)
      {
         if (i == (int)ticketType)
         {
            uiLobbyBg[i].gameObject.SetActive(value: true);
         }
         else
         {
            uiLobbyBg[i].gameObject.SetActive(value: false);
         }
      }
      if (uiTicketTypeObject != null)
      {
         uiTicketTypeObject.OnOnlyAtIndex((int)ticketType);
      }
   }

   private void UpdateDungeonListData()
   {
      DungeonData dataWithValue = DungeonDataManager.GetDataWithValue(0, currentTicketData.dgId);
      uiRegionName.text = dataWithValue.epiName;
      currrentDungeonDataList.Clear();
      // Keeps each ticket dungeon whose dgNo matches the ticket's own dungeon, in
      // ticketDungeonList order. That order decides which enter button maps to which dungeon.
      foreach (DungeonData ticketDungeon in DungeonTicketManager.instance.ticketDungeonList)
      {
         if (ticketDungeon.dgNo == dataWithValue.dgNo)
         {
            currrentDungeonDataList.Add(ticketDungeon);
         }
      }
   }

   private void ShowTutorial()
   {
      // Feeds the cached guide lines, NPC atlas and name into the dialog window, and saves the
      // seen flag once its script ends.
      NPCDialogGUI nPCDialogGUI = GUIManager.instance.OpenAndReturnWindow(WindowType.NPCDialogGUI) as NPCDialogGUI;
      if (nPCDialogGUI != null)
      {
         if (GuideStrings == null)
         {
            InitGuideProcessData();
         }
         nPCDialogGUI.SetScript(GuideStrings);
         UIAtlas atlasSelfInIcon = AtlasManager.GetAtlasSelfInIcon(GuideNPCIllust);
         nPCDialogGUI.SetNPCIllust(atlasSelfInIcon, "GUI_TicketDungeon_Npc_02");
         nPCDialogGUI.SetNPCName(GuideNPCName);
         nPCDialogGUI.OnScriptOver += EndTutorial;
      }
   }

   private void OnClickHelpPageBtn(GameObject go)
   {
      SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
      TipURLManager.instance.OpenWebByTipURL(TipURLType.TicketDungeon);
   }
   private void OnClickEnterBtn(GameObject go)
   {
      int num = -1;
      // The tapped object is matched against the button array, and its index selects the dungeon
      // at the same position in currrentDungeonDataList. That list therefore needs more entries
      // than the tapped button's index.
      for (int i = 0; i < uiEnterBtn.Length; i++)
      {
         if (go == uiEnterBtn[i].gameObject)
         {
            num = i;
            break;
         }
      }
      if (num == -1)
      {
         SoundManager.PlayTouchSound(UITouchSoundType.ButtonCancel);
      } else
      {
         SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
         // Clears any material-dungeon target before the detail view of the chosen dungeon opens.
         DungeonManager.instance.targetMaterialDungeonID = -1;
         GUIManager.instance.dungeonGUIManager.OnEnterDungeonDetail(currrentDungeonDataList[num].dgId);
      }
   }

   private void OnCloseButtonPressed()
   {
      // Closing returns the player to the main lobby.
      CloseWindow();
      GUIManager.instance.OpenWindow(WindowType.MainLobby);
   }
   private void EndTutorial()
   {
      // Writing true both suppresses the tutorial on later openings and makes isHelpPageFirst
      // report true.
      string path = UtilFunc.SFWSaveFilePath(SFWSaveDataType.SFWUserData, "ShowTicketDungeonHelpPage");
      ES2.Save<bool>(obj: true, path);
   }
}
