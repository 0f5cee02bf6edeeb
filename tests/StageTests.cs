/*
 * Drives the whole resume path of a saved battle through a fresh login and checks what the player
 * ends up with. Snap and Battle build an in-memory snapshot. SaveAndRestart writes it under a
 * chosen dungeon with key 5150, swaps in a new GameSnapShotSystem so only the saved copy can be
 * read back, reinitialises the game and taps the title, then runs the engine loop until a
 * condition holds. Each test runs inside a using GameWorld, whose LastRequest and SetReply stand
 * for the server side. After the restart, tests inspect the rebuilt stage through On (tile name to
 * character) and the HUD through Label (hierarchy path to label text).
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using SnapInfo = GameSnapShotSystem.InGameSnapInfo;
using ObjectSnap = GameSnapShotSystem.InGameSnapInfo.StageObjectSnapInfo;

/// <summary>
/// The in-game stage as the player meets it after a restart: a battle saved on the device by
/// GameSnapShotSystem is taken up again at login (the key check's reply calls
/// GameApp.RestoreGameStage), its stage is rebuilt and the battle HUD (GameGUI) goes on with it.
/// </summary>
public class StageTests
{
    /// <summary>
    /// The restore test expects the key-check request to carry this stage's code "498090" rather
    /// than the dungeon id, and its turn label to end in /15.
    /// </summary>
    const int TowerDungeon = 4817040;   // Tower Floor 1, a TOG event stage with a 15-turn limit, "498090"
    const int PlainDungeon = 1052673;   // Grassland Path, a basic stage without a turn limit

    /// <summary>One object of the saved stage: 350 of 800 HP.</summary>
    static ObjectSnap Snap(StageObjectType type, int dataId, long itemId, string tile, string tag = null)
    {
        // Only the spawn fields and HP are filled. Any other stat stays as a new ObjectSnap holds
        // it, so a test that needs phase values sets them on the returned snap.
        ObjectSnap snap = new ObjectSnap();
        snap.spawn.stageObjectType = type;
        snap.spawn.dataId = dataId;
        snap.spawn.creatureIdForItemData = itemId;
        snap.spawn.spawnTileName = tile;
        snap.spawn.tagName = tag;
        // The boss-bar test relies on these numbers: 350 minus 150 is 200, and 200/800 gives a
        // gauge of 0.25.
        snap.stats.hp = 350;
        snap.stats.maxHp = 800;
        return snap;
    }

    /// <summary>
    /// The battle the device saved, turn 13 (shown 14): the boss (Forest Warden, monster 1003) on
    /// Tile-12 listed first, then Aria (hero 11) on Tile-3 and a supply crate on Tile-20; Bram (hero
    /// 12, Tile-4) was tagged out for the mercenary.
    /// </summary>
    static SnapInfo Battle()
    {
        SnapInfo battle = new SnapInfo();
        // The order matters: tests reach the boss as stageObjects[0] and Aria as stageObjects[1],
        // so reordering these lines changes what those tests edit. Non-hero objects pass -1 as
        // their item id.
        battle.stageObjects.Add(Snap(StageObjectType.Monster, 1003, -1, "Tile-12", "Boss"));
        battle.stageObjects.Add(Snap(StageObjectType.Player, 1048834, 11, "Tile-3"));
        battle.stageObjects.Add(Snap(StageObjectType.MapObject, 2002, -1, "Tile-20"));
        // Bram appears only here, not in stageObjects. The tag test still expects him on Tile-4
        // after the restore, outside both camps.
        battle.stageMisc.tagStatus = new SnapInfo.StageMiscSnapInfo.TagStatusSnapInfo { tagOuttedOriginalCharacter = Snap(StageObjectType.Player, 1049089, 12, "Tile-4") };
        // With the tower's 15-turn limit, turn 13 is expected to read "Turn 14/15" and "2 turns
        // left" (15 minus 13).
        battle.playResume.currentTurnNo = 13;
        return battle;
    }

    /// <summary>
    /// The game saves the battle of dungeonId (key 5150) as a battle does, and is started again on
    /// the same device: a tap on the title logs in; runs until the battle goes on, unless told
    /// until what.
    /// </summary>
    static void SaveAndRestart(int dungeonId, SnapInfo battle, System.Func<bool> until = null)
    {
        // The dungeon is set before CreateBasisSnapInfo, and the test battle is assigned after it,
        // so the battle is what SaveSnapShot writes under this dungeon and key.
        DungeonManager.instance.SetCurrentDungeon(dungeonId);
        LordUserManager.instance.lordUser.dungeonKey = 5150;
        GameSnapShotSystem.instance.CreateBasisSnapInfo();
        GameSnapShotSystem.instance.inGameSnapInfo = battle;
        GameSnapShotSystem.instance.SaveSnapShot();

        // A new instance drops the in-memory snapshot, like a restart does, so whatever comes back
        // must have been read from the device.
        GameSnapShotSystem.instance = new GameSnapShotSystem();
        GameApp.instance.InitializeGame();
        Assert.True(EngineLoop.Tap(GameObject.Find("GUI/TitleGUI_CN/uiTouchToStartLabel")), "the title's touch prompt is not there");
        // The default condition waits for a started stage. Callers pass their own condition when
        // the battle should never start (a refused key) or when they must hook stage events before
        // it starts.
        Assert.True(EngineLoop.RunUntil(until ?? (() => GameStage.instance != null && GameStage.instance.isStartGame), 900));
    }

    static Character On(string tileName)
    {
        // The tile names given to Snap are what link each saved object to its tile on the rebuilt
        // map.
        return GameStage.instance.currentMap.FindTileWithText(tileName).character;
    }

    static string Label(string path)
    {
        return GameObject.Find(path).GetComponent<UILabel>().text;
    }

    [Fact]
    public void ASavedBattleIsTakenUpAgainAtLoginWithEveryObjectOnItsTile()
    {
        using (GameWorld world = new GameWorld(true))
        {
            SaveAndRestart(TowerDungeon, Battle());

            // The plain key check should carry both the stage code and the key saved before the
            // restart.
            Assert.Contains("\"dg_code\":\"498090\",\"dungeon_key\":5150", world.LastRequest("CHECK_DUNGEON_KEY"));
            Assert.False(GUIManager.instance.IsOpen(WindowType.MainLobby));
            Assert.Equal(GameSceneType.Dungeon, GameApp.instance.gameSceneType);
            Assert.Equal(TowerDungeon, DungeonManager.instance.curDungeonId);
            Assert.Equal("Aria", On("Tile-3").data.creatureData.name);
            Assert.Same(GameStage.instance.playerCamp, On("Tile-3").camp);
            Assert.Equal("Forest Warden", On("Tile-12").data.creatureData.name);
            Assert.Same(GameStage.instance.opponentCamp, On("Tile-12").camp);
            Assert.IsType<MapObject>(On("Tile-20"));
            // The restore clears the snapshot from memory but leaves the saved copy on the device.
            Assert.Null(GameSnapShotSystem.instance.inGameSnapInfo);
            Assert.True(GameSnapShotSystem.IsExistSnapShot());
            Assert.Equal("Turn 14/15", Label("GUI/TurnTableGUI/uiTurnLabel"));
            // The lord-skill bar and the score table are expected to be built alongside the turn
            // table on this event stage.
            Assert.Equal("Rally", Label("GUI/LordSkillGUI/uiSkillButtons[0]/Label"));
            Assert.Equal("Score 0", Label("GUI/ScoreTableGUI/uiScoreLabel"));
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    /// <summary>
    /// Each dungeon id selects which key-check command should be sent and a fragment its body must
    /// contain. The plain CHECK_DUNGEON_KEY is checked to be absent for all of them.
    /// </summary>
    [Theory]
    [InlineData(32769, "CHECK_DUNGEON_KEY_DEFENCE", "\"dg_key\":5150,\"wave_count\":0")]
    [InlineData(6291457, "INFINITY_CHECK_DUNGEON_KEY", "\"dg_key\":5150")]
    [InlineData(28673, "CHECK_DUNGEON_KEY_GUILD", "\"dg_key\":5150")]
    [InlineData(45057, "WORLDBOSS_CHECK_DUNGEON_KEY", "\"dungeon_key\":5150")]
    public void ASavedRunIsCheckedByTheKeyCheckOfItsKindAndGivesTheLordItsKeyAndGaugeBack(int dungeonId, string cmd, string sent)
    {
        using (GameWorld world = new GameWorld(true))
        {
            // The gauge is set before saving, so the snapshot holds 10. The final assertions
            // expect the saved key and gauge to win over what the login handed out.
            LordUserManager.instance.lordData.SetLordGauge(10);
            SaveAndRestart(dungeonId, Battle());

            Assert.Contains(sent, world.LastRequest(cmd));
            // LastRequest yields null for a command that was never sent.
            Assert.Null(world.LastRequest("CHECK_DUNGEON_KEY"));
            // The login gave the lord gauge 40 and no key.
            Assert.Equal(5150, LordUserManager.instance.lordUser.dungeonKey);
            Assert.Equal(10, LordUserManager.instance.lordData.lordGauge);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Theory]
    [InlineData(32769, "CHECK_DUNGEON_KEY_DEFENCE")]
    [InlineData(45057, "WORLDBOSS_CHECK_DUNGEON_KEY")]
    public void ARefusedKeyCheckDropsTheSavedRunAndTheGameGoesOnInTheLobby(int dungeonId, string cmd)
    {
        using (GameWorld world = new GameWorld(true))
        {
            // The fake server answers this key check with an error. The wait therefore ends on the
            // alarm, because the stage never starts.
            world.server.SetReply(cmd, "{\"ERROR\":7}");
            SaveAndRestart(dungeonId, Battle(), () => AlarmManager.instance.current != null);

            Assert.Equal(cmd, AlarmManager.instance.current.cmd);
            // The saved run is already gone while the alarm is still open, before the player
            // confirms it.
            Assert.False(GameSnapShotSystem.IsExistSnapShot());
            AlarmManager.instance.Confirm();
            // One frame after Confirm is enough for the lobby to open and the game scene to switch
            // to Lobby.
            EngineLoop.RunFrame();
            Assert.True(GUIManager.instance.IsOpen(WindowType.MainLobby));
            Assert.Equal(GameSceneType.Lobby, GameApp.instance.gameSceneType);
            Assert.Null(GameStage.instance);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void TheTaggedOutHeroIsSpawnedOutsideTheCampsAndTheTagIsTakenBack()
    {
        using (GameWorld world = new GameWorld(true))
        {
            SaveAndRestart(TowerDungeon, Battle());

            // Bram is found on his saved tile even though he was never listed among the stage
            // objects.
            Character bram = On("Tile-4");
            TagManager tag = BattleManager.instance.tagManager;
            Assert.Equal("Bram", bram.data.creatureData.name);
            Assert.Null(bram.camp);
            Assert.DoesNotContain(bram, GameStage.instance.playerCamp);
            // A count of one means only Aria is in the player camp; the tagged-out hero is kept
            // out.
            Assert.Equal(1, GameStage.instance.playerCamp.Count);
            Assert.True(tag.isTagged);
            Assert.Same(bram, tag.tagOuttedOriginalCharacter);
            // He is spawned but inactive, and the tag manager holds him as the tagged-out
            // original.
            Assert.False(bram.gameObject.activeSelf);
        }
    }

    [Fact]
    public void StatsArePutBackAndPhasesBelowAThousandthReadAsOne()
    {
        using (GameWorld world = new GameWorld(true))
        {
            SnapInfo battle = Battle();
            battle.stageObjects[1].stats.phaseAP = 1.5f;
            // 0.0009 is below a thousandth, so it should read back as 1.0, while 0.001 exactly is
            // kept. phaseMovePoint is never set here, and the test expects 1.0 for it too.
            battle.stageObjects[1].stats.phaseDR = 0.0009f;
            battle.stageObjects[1].stats.phaseHR = 0.001f;
            SaveAndRestart(TowerDungeon, battle);

            Character aria = On("Tile-3");
            Assert.Equal(350, aria.stats.hp);
            Assert.Equal(800, aria.stats.maxHp);
            Assert.Equal(1.5f, aria.data.phaseAP);
            Assert.Equal(1.0f, aria.data.phaseDR);
            Assert.Equal(0.001f, aria.data.phaseHR);
            Assert.Equal(1.0f, aria.data.phaseMovePoint);
            // An empty HP history starts with the restore: 350 at turn 13.
            Assert.Equal(-1, aria.stats.hpChangeSet.initValue);
            Assert.Equal(350, aria.stats.hpChangeSet.currentValue);
        }
    }

    [Fact]
    public void EffectsAndAIArePutBackOnceEveryObjectIsSpawned()
    {
        using (GameWorld world = new GameWorld(true))
        {
            SnapInfo battle = Battle();
            ObjectSnap boss = battle.stageObjects[0];
            // Listed before its caster (Aria, Tile-3) and the tagged-out hero whose buff it copied.
            boss.statusEffects.Add(new ObjectSnap.StatusEffectSnapInfo { skillId = 1001, skillCasterTileName = "Tile-3", copyBuffSkillCasterTileName = "Tile-4", turnNo = 12 });
            boss.statusEffects.Add(new ObjectSnap.StatusEffectSnapInfo { skillId = 9999, skillCasterTileName = "Tile-3" });
            // The saved boss AI index is expected back on a MonsterBossAI instance.
            boss.aiData.MonsterBossAI_reserveNextUsingSkillIndex = 2;
            SaveAndRestart(TowerDungeon, battle);

            Character warden = On("Tile-12");
            StatusEffect effect = Assert.Single(warden.effects.statusEffects);
            Assert.Same(On("Tile-3"), effect.skill.caster);
            Assert.Same(On("Tile-4"), effect.copyBuffSkillCaster);
            // The effect's VFX is registered under a key built from its skill id, 1001.
            Assert.True(warden.assets.vfxs.ContainsKey("VFX_1001_0"));
            Assert.Equal(2, Assert.IsType<MonsterBossAI>(warden.ai).reserveNextUsingSkillIndex);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void TheLoadEventsFireAsTheObjectsSpawnOneAFrame()
    {
        using (GameWorld world = new GameWorld(true))
        {
            // Stopping as soon as the stage exists lets the handlers attach before any spawn or
            // progress event fires.
            SaveAndRestart(TowerDungeon, Battle(), () => GameStage.instance != null);
            List<string> events = new List<string>();
            GameStage.instance.OnLoadProgressEvent += percent => events.Add(percent + "@" + Time.frameCount);
            // The true argument counts inactive characters too, so the tagged-out Bram is included
            // in the count.
            GameStage.instance.OnReadyGameEvent += () => events.Add("ready " + GameStage.instance.isStartGame + " " + GameStage.instance.GetComponentsInChildren<Character>(true).Length);

            Assert.True(EngineLoop.RunUntil(() => GameStage.instance.isStartGame, 300));

            // Six events are expected: four progress steps, then 100, then ready. Four steps match
            // the four objects, counting Bram and the crate, which On already returns as a
            // Character.
            Assert.Equal(6, events.Count);
            int frame = -1;
            for (int i = 0; i < 4; i++)
            {
                string[] progress = events[i].Split('@');
                // Progress for i = 0..3 is 30, 50, 70, 90, since each step adds 20.
                Assert.Equal((30 + 20 * i).ToString(), progress[0]);
                // Frames must rise strictly, so no two objects may be spawned in the same frame.
                Assert.True(int.Parse(progress[1]) > frame);
                frame = int.Parse(progress[1]);
            }
            Assert.StartsWith("100@", events[4]);
            // Ready fires before isStartGame turns true and sees all four characters.
            Assert.Equal("ready False 4", events[5]);
        }
    }

    [Fact]
    public void TheStagePlayedLastStaysReservedForTheSameDungeon()
    {
        using (GameWorld world = new GameWorld(true))
        {
            ReserveGameStage reserve = ReserveGameStage.instance;
            // The reserve starts with -1 as its dungeon info before the restart.
            reserve.SetCurrentDungeonInfo(-1);
            SaveAndRestart(TowerDungeon, Battle());

            GameObject map = Assert.Single(reserve.reserveGosList);
            Assert.Equal("Map_" + TowerDungeon, map.name);
            Assert.True(reserve.IsPreDungeonCompare(TowerDungeon, 1176));
            Assert.Equal(0, reserve.despawncount);

            // Another run saved and restored as the key check's reply does it.
            void Restore(int dungeonId)
            {
                DungeonManager.instance.SetCurrentDungeon(dungeonId);
                GameSnapShotSystem.instance.CreateBasisSnapInfo();
                GameSnapShotSystem.instance.inGameSnapInfo = Battle();
                GameApp.instance.RestoreGameStage();
                Assert.True(EngineLoop.RunUntil(() => GameStage.instance.isStartGame, 300));
            }

            Restore(TowerDungeon);
            // Restoring the same dungeon keeps the very same reserved map object rather than
            // reloading it.
            Assert.Same(map, Assert.Single(reserve.reserveGosList));

            Restore(PlainDungeon);
            // Restoring another dungeon replaces the single reserved map, and the earlier dungeon
            // no longer compares as the previous one.
            Assert.Equal("Map_" + PlainDungeon, Assert.Single(reserve.reserveGosList).name);
            Assert.False(reserve.IsPreDungeonCompare(TowerDungeon, 1176));
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void TheTurnGoesOnWithItsMessageItsBubbleAndTheNoticeOfTheTurnsLeft()
    {
        using (GameWorld world = new GameWorld(true))
        {
            SaveAndRestart(TowerDungeon, Battle());

            TurnMessageGUI message = GameObject.Find("GUI/GameGUI").GetComponentInChildren<TurnMessageGUI>();
            // Turn 13 in the tower is expected to open on the player's turn, with the turn message
            // shown inside GameGUI.
            Assert.Equal("Your Turn", message.uiMessageLabel.text);
            Assert.Equal("TurnMessage_Player", message.uiBackgroundSprite.spriteName);
            Assert.True(GUIManager.instance.IsOpen(WindowType.TurnNoticeGUI));
            Assert.Equal("2 turns left", Label("GUI/TurnNoticeGUI/uiNoticeLabel"));
            Assert.True(GameObject.Find("GUI/TurnTableGUI/uiWarningMark").activeSelf);
            Assert.Equal("Turn 14", Label("GUI/ScoreTableGUI/uiTurnInfoLabel"));
            Assert.True(GameObject.Find("GUI/ScoreTableGUI/uiTurnInfoRoot").activeSelf);
            // Aria, the only player camp member, must be the current member and waiting for input.
            Assert.Equal(GameStage.instance.playerCamp.currentMember.instanceID, On("Tile-3").instanceID);
            Assert.True(On("Tile-3").states.IsEqualState<HandleInputState>());

            // After these 90 frames, the turn message is expected to be removed and the turns-left
            // notice closed.
            for (int i = 0; i < 90; i++)
                EngineLoop.RunFrame();
            Assert.Null(GameObject.Find("GUI/GameGUI").GetComponentInChildren<TurnMessageGUI>());
            Assert.False(GUIManager.instance.IsOpen(WindowType.TurnNoticeGUI));
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void ABattleWithoutATurnLimitShowsNoNoticeAndNoTurnMessage()
    {
        using (GameWorld world = new GameWorld(true))
        {
            SaveAndRestart(PlainDungeon, Battle());

            // A maxTurnNo of 0 goes with no limit here: the turn label drops the "/max" part and
            // no warning or notice appears.
            Assert.Equal(0, GameStage.instance.maxTurnNo);
            Assert.Equal("Turn 14", Label("GUI/TurnTableGUI/uiTurnLabel"));
            Assert.False(GUIManager.instance.GetWindow<TurnTableGUI>(WindowType.TurnTableGUI).uiWarningMark.activeSelf);
            Assert.False(GUIManager.instance.IsOpen(WindowType.TurnNoticeGUI));
            Assert.Null(GameObject.Find("GUI/GameGUI").GetComponentInChildren<TurnMessageGUI>());
            // A basic stage has no boss bar and no score table.
            Assert.False(GameObject.Find("GUI/GameGUI").GetComponentInChildren<BossHUDGUI>(true).gameObject.activeSelf);
            Assert.False(GUIManager.instance.IsOpen(WindowType.ScoreTableGUI));
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void WhenTheOpponentsMovedFirstTheirTurnGoesOn()
    {
        using (GameWorld world = new GameWorld(true))
        {
            SnapInfo battle = Battle();
            // Naming Opponent0 as the first camp should put the opponent camp first in allCamps
            // and make the boss the current member.
            battle.playResume.firstTurnCamp = GameCampType.Opponent0;
            SaveAndRestart(TowerDungeon, battle);

            Assert.Same(GameStage.instance.allCamps[0], GameStage.instance.opponentCamp);
            Assert.Same(On("Tile-12"), GameStage.instance.currentMember);
            Assert.Equal("Enemy Turn", GameObject.Find("GUI/GameGUI").GetComponentInChildren<TurnMessageGUI>().uiMessageLabel.text);
            Assert.True(On("Tile-12").states.IsEqualState<IdleState>());
        }
    }

    [Fact]
    public void TheBossBarShowsTheBossAndFollowsItsHP()
    {
        using (GameWorld world = new GameWorld(true))
        {
            SnapInfo battle = Battle();
            // With a single effect on the boss, the bar's effect label is expected to list only
            // that skill's name.
            battle.stageObjects[0].statusEffects.Add(new ObjectSnap.StatusEffectSnapInfo { skillId = 1001, skillCasterTileName = "Tile-3" });
            SaveAndRestart(TowerDungeon, battle);

            Assert.True(GameObject.Find("GUI/GameGUI/BossHUDGUI").activeInHierarchy);
            Assert.Equal("Forest Warden", Label("GUI/GameGUI/BossHUDGUI/uiNameLabel"));
            Assert.Equal("350/800", Label("GUI/GameGUI/BossHUDGUI/uiHpLabel"));
            Assert.Equal("Effects: Slash", Label("GUI/GameGUI/BossHUDGUI/uiStatusEffectLabel"));

            // 350 minus 150 leaves 200. The label then reads 200/800, and the gauge 200/800 is
            // 0.25.
            On("Tile-12").stats.ChangeHP(-150, null);
            Assert.Equal("200/800", Label("GUI/GameGUI/BossHUDGUI/uiHpLabel"));
            Assert.Equal(0.25f, GameObject.Find("GUI/GameGUI/BossHUDGUI/uiHpGauge").GetComponent<UISlider>().value);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void TheMenuButtonPausesTheBattleAndResumeLetsItGoOn()
    {
        using (GameWorld world = new GameWorld(true))
        {
            SaveAndRestart(TowerDungeon, Battle());
            Assert.True(GameObject.Find("GUI/MenuButtonGUI/uiMenuButton").GetComponent<UIButton>().isEnabled);

            Assert.True(EngineLoop.Tap(GameObject.Find("GUI/MenuButtonGUI/uiMenuButton")));
            EngineLoop.RunFrame();
            Assert.True(GUIManager.instance.IsOpen(WindowType.PauseInGameGUI));
            // Pausing sets the time scale to 0 and hides the turn notice, the turn info and the
            // turn message.
            Assert.Equal(0f, Time.timeScale);
            Assert.Equal("Tower Floor 1", Label("GUI/PauseInGameGUI/uiDungeonNameLabel"));
            Assert.False(GUIManager.instance.IsOpen(WindowType.TurnNoticeGUI));
            Assert.False(GUIManager.instance.GetWindow<ScoreTableGUI>(WindowType.ScoreTableGUI).uiTurnInfoRoot.activeSelf);
            Assert.Null(GameObject.Find("GUI/GameGUI").GetComponentInChildren<TurnMessageGUI>());

            Assert.True(EngineLoop.Tap(GameObject.Find("GUI/PauseInGameGUI/uiResumeButton")));
            EngineLoop.RunFrame();
            Assert.False(GUIManager.instance.IsOpen(WindowType.PauseInGameGUI));
            // Resume closes the pause window and restores a time scale of 1.
            Assert.Equal(1f, Time.timeScale);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void TheDestinationMarkMovesToTheTileShownAndComesBackWhenHidden()
    {
        using (GameWorld world = new GameWorld(true))
        {
            SaveAndRestart(TowerDungeon, Battle());
            GameGUI gameGUI = GUIManager.instance.GetWindow<GameGUI>(WindowType.GameGUI);
            GameMapTile tile3 = On("Tile-3").assets.tile;
            GameMapTile tile12 = On("Tile-12").assets.tile;

            gameGUI.ShowTileMark(tile3, GUITileMarkType.Destination);
            // A single mark object is moved between tiles by reparenting it, not copied for each
            // tile.
            GameObject mark = tile3.guiTileMark;
            Assert.True(mark.activeSelf);
            Assert.Same(tile3.transform, mark.transform.parent);

            gameGUI.ShowTileMark(tile12, GUITileMarkType.Destination);
            Assert.Same(mark, tile12.guiTileMark);
            Assert.Same(tile12.transform, mark.transform.parent);

            gameGUI.HideTileMark(tile12, GUITileMarkType.Destination);
            Assert.False(mark.activeSelf);
            // Hiding the mark deactivates it and parents it back under GameGUI, ready for the next
            // tile.
            Assert.Same(gameGUI.transform, mark.transform.parent);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void TheBattleEndsWhenTheLastOpponentLeavesAndTheHUDIsPutAway()
    {
        using (GameWorld world = new GameWorld(true))
        {
            SaveAndRestart(TowerDungeon, Battle());

            // The boss is the only opponent, so dropping it out should end the battle as a win.
            GameStage.instance.DropOutCharacter(On("Tile-12"));

            Assert.False(GameStage.instance.isStartGame);
            Assert.True(GameStage.instance.isWinGame);
            Assert.False(GUIManager.instance.IsOpen(WindowType.MenuButtonGUI));
            Assert.False(GUIManager.instance.IsOpen(WindowType.TurnTableGUI));
            Assert.False(GUIManager.instance.IsOpen(WindowType.ScoreTableGUI));
            // GameObject.Find skips inactive objects, so this null holds whether the bar was
            // hidden or destroyed.
            Assert.Null(GameObject.Find("GUI/GameGUI/BossHUDGUI"));
            Assert.Empty(EngineLoop.Exceptions);
        }
    }
}
