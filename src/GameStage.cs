/*
 * Restores a battle from the snapshot held by GameSnapShotSystem, resumes play, and tears the
 * stage down at the end. CoRestoreStageObjects spawns every saved stage object, one per frame,
 * through RestoreStageObject and records each snapshot entry with its spawned Character. It then
 * restores the tag status and only afterwards applies stats, effects, AI state and cooldowns
 * through ApplyStageObjectSnapInfo, because effects look up their casters by tile and those
 * casters must already exist. RestoreMiscInfos restores tiles, camera, scores and trace logs.
 * ExecuteResumeGameEvent opens the GUIs, and the start GUI's completion callback runs ResumeGame,
 * which rebuilds turn state before the snapshot is unloaded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class GameStage : MonoBehaviour
{
	/// <summary>
	/// Coroutine that restores every saved stage object in three passes: spawn all objects, restore
	/// tag status, then apply saved state to each spawned character. Applying state last matters
	/// because ApplyStageObjectSnapInfo finds skill casters through the character standing on a
	/// tile, which is only set once that caster has been spawned.
	/// </summary>
	IEnumerator CoRestoreStageObjects()
	{
		// Maps each snapshot entry to the Character spawned from it. Hashtable enumeration order
		// is unspecified, so the final apply pass does not follow snapshot order.
		var restoredStageObjectDic = new System.Collections.Hashtable();

		GameSnapShotSystem.InGameSnapInfo inGameSnapInfo = GameSnapShotSystem.instance.inGameSnapInfo;
		foreach(GameSnapShotSystem.InGameSnapInfo.StageObjectSnapInfo stageObjectSnapInfo in inGameSnapInfo.stageObjects)
		{
			RestoreStageObject(stageObjectSnapInfo, restoredStageObjectDic, true);
			// Spreads spawning over frames, one stage object per frame.
			yield return null;
		}

		if(inGameSnapInfo.stageMisc.tagStatus != null)
		{
			Character tagOuttedOriginalCharacter = null;
			if(inGameSnapInfo.stageMisc.tagStatus.tagOuttedOriginalCharacter != null)
			{
				// The tagged-out original character is spawned with isAddCamp false, so it is not
				// added to a camp. It still goes into the table, so the final pass restores its
				// stats as well.
				RestoreStageObject(inGameSnapInfo.stageMisc.tagStatus.tagOuttedOriginalCharacter, restoredStageObjectDic, false);
				yield return null;

				// Reads back the character that RestoreStageObject just stored under the same
				// snapshot entry.
				tagOuttedOriginalCharacter = restoredStageObjectDic[inGameSnapInfo.stageMisc.tagStatus.tagOuttedOriginalCharacter] as Character;
			}

			// Runs even when there is no tagged-out original character, passing null in that case.
			BattleManager.instance.tagManager.RestoreTagStatusInfo(inGameSnapInfo.stageMisc.tagStatus, tagOuttedOriginalCharacter);
		}

		foreach(System.Collections.DictionaryEntry pair in restoredStageObjectDic)
		{
			// ApplyStageObjectSnapInfo returns early if either cast yields null.
			ApplyStageObjectSnapInfo(pair.Key as GameSnapShotSystem.InGameSnapInfo.StageObjectSnapInfo, pair.Value as Character);
		}
	}

	/// <summary>
	/// Spawns one stage object from its snapshot entry and stores it in restoredStageObjectDic.
	/// Tiles are resolved by name through currentMap.FindTileWithText. After SpawnObject, it
	/// restores the last position tile (only when found), the last active skill, the stay history
	/// and the rotation flag. Saved stats and effects are not applied here; CoRestoreStageObjects
	/// does that later.
	/// </summary>
	void RestoreStageObject(GameSnapShotSystem.InGameSnapInfo.StageObjectSnapInfo stageObjectSnapInfo, System.Collections.Hashtable restoredStageObjectDic, bool isAddCamp)
	{
		GameMapTile spawnTile = currentMap.FindTileWithText(stageObjectSnapInfo.spawn.spawnTileName);

		SpawnContainerAdditionalData additionDataForSpawnObject = null;
		// Extra spawn data is built only when the snapshot carries specialSpawnData; otherwise
		// null is passed to SpawnObject.
		if(stageObjectSnapInfo.spawn.specialSpawnData != null)
		{
			additionDataForSpawnObject = new SpawnContainerAdditionalData(stageObjectSnapInfo.spawn.specialSpawnData.spawnType);
			additionDataForSpawnObject.creaturetype = stageObjectSnapInfo.spawn.specialSpawnData.creatureType;
			additionDataForSpawnObject.creatureId = stageObjectSnapInfo.spawn.specialSpawnData.creatureId;
			additionDataForSpawnObject.spawntile = currentMap.FindTileWithText(stageObjectSnapInfo.spawn.specialSpawnData.creatureSpawnTileName);
			additionDataForSpawnObject.direction = stageObjectSnapInfo.spawn.specialSpawnData.creatureDirectionType;
			additionDataForSpawnObject.parentTagName = stageObjectSnapInfo.spawn.specialSpawnData.creatureParentTagName;

			additionDataForSpawnObject.createCreatureCount = stageObjectSnapInfo.spawn.specialSpawnData.creatureCreatedCount;
			additionDataForSpawnObject.teleportTile = currentMap.FindTileWithText(stageObjectSnapInfo.spawn.specialSpawnData.teleportTileName);
			additionDataForSpawnObject.teleportInTurn = stageObjectSnapInfo.spawn.specialSpawnData.teleportInTurn;
			additionDataForSpawnObject.aIStateDataType = stageObjectSnapInfo.spawn.specialSpawnData.aIStateDataType;

			// The saved infinity level and skill level become the creature's bonus level fields.
			additionDataForSpawnObject.creatureBonusLevel = stageObjectSnapInfo.spawn.specialSpawnData.infinityLevel;
			additionDataForSpawnObject.creatureBonusSkillLevel = stageObjectSnapInfo.spawn.specialSpawnData.infinitySkillLevel;
			additionDataForSpawnObject.raidAIData = stageObjectSnapInfo.spawn.specialSpawnData.raidAIData;
		}

		// For a Player, a matching inventory creature overwrites the saved creatureIdForItemData
		// before the lookup below. Otherwise the value stored in the snapshot is kept.
		InventoryCreatureData creatureItemData = InventoryCreatureManager.instance.GetItemAsSameCreature(stageObjectSnapInfo.spawn.dataId);
		if( creatureItemData == null )
		{
		}
		else if(stageObjectSnapInfo.spawn.stageObjectType == StageObjectType.Player)
		{
			stageObjectSnapInfo.spawn.creatureIdForItemData = creatureItemData.instanceId;
		}

		InventoryCreatureData findCreatureItemData = GetCreatureItemDataByStageObjectSnapInfo(stageObjectSnapInfo);

		// Non-player objects get three false flags. Players replace this array with the one from
		// their creature option.
		bool[] isShowSoulGear = new bool[3];

		if(stageObjectSnapInfo.spawn.stageObjectType == StageObjectType.Player)
		{
			var creatureOption = CreatureOptionManager.instance.GetCreatureOption(stageObjectSnapInfo.spawn.dataId);
			isShowSoulGear = creatureOption.isShowSoulGear;
		}

		// isAddCamp is passed through unchanged, so the caller decides whether the object joins a
		// camp.
		Character spawnedChar = SpawnObject(
			stageObjectSnapInfo.spawn.stageObjectType,
			stageObjectSnapInfo.spawn.dataId,
			spawnTile,
			stageObjectSnapInfo.spawn.directionType,
			stageObjectSnapInfo.spawn.spawningScale,
			stageObjectSnapInfo.spawn.tagName,
			false,
			additionDataForSpawnObject,
			findCreatureItemData,
			true,
			isShowSoulGear,
			isAddCamp
		);

		// Recorded before the post-spawn setup below, so the caller can find the character by its
		// snapshot entry.
		restoredStageObjectDic[stageObjectSnapInfo] = spawnedChar;

		GameMapTile lastPositionTile = currentMap.FindTileWithText(stageObjectSnapInfo.spawn.lastPositionTileName);
		// The saved last position is applied only when its tile name resolves on the current map.
		if(lastPositionTile != null)
			spawnedChar.SetLastPositionTile(lastPositionTile);
		spawnedChar.SetLastActiveSkill(stageObjectSnapInfo.spawn.lastActiveSkillId);
		spawnedChar.haveStayedHistory = stageObjectSnapInfo.spawn.haveStayHistory;

		spawnedChar.assets.diableRoatate = stageObjectSnapInfo.spawn.diableRoatate;
	}

	/// <summary>
	/// Resolves the inventory creature data to spawn with. It returns null when
	/// creatureIdForItemData is invalid or the object is neither a Player nor a PVPMonster. Players
	/// tagged "MercenaryTag" get the tag manager's mercenary data, and other players get the
	/// inventory item by id. PVPMonsters are looked up in the PVP opponent team in PVP stages, and
	/// in the dimension-break opponent team in every other stage type.
	/// </summary>
	InventoryCreatureData GetCreatureItemDataByStageObjectSnapInfo(GameSnapShotSystem.InGameSnapInfo.StageObjectSnapInfo stageObjectSnapInfo)
	{
		if(Global.IsInvalidValue(stageObjectSnapInfo.spawn.creatureIdForItemData))
			return null;

		if(stageObjectSnapInfo.spawn.stageObjectType == StageObjectType.Player)
		{
			// The tag comparison ignores case, so "mercenarytag" also selects the mercenary data.
			if(!string.IsNullOrEmpty(stageObjectSnapInfo.spawn.tagName)
				&& string.Equals(stageObjectSnapInfo.spawn.tagName, "MercenaryTag", StringComparison.OrdinalIgnoreCase))
			{
				return BattleManager.instance.tagManager.mercenaryCreatureData;
			}

			return InventoryCreatureManager.instance.GetItem(stageObjectSnapInfo.spawn.creatureIdForItemData);
		}
		else if(stageObjectSnapInfo.spawn.stageObjectType == StageObjectType.PVPMonster)
		{
			if(stageType == GameStageType.PVP)
				return PVPManager.instance.oppPVPTeam.GetCreatureDataByCreatureId(stageObjectSnapInfo.spawn.creatureIdForItemData);
			else
				return DimensionBreakManager.instance.currentDimensionStageInfo.oppDimensionTeam.GetCreatureDataByCreatureId(stageObjectSnapInfo.spawn.creatureIdForItemData);
		}

		return null;
	}

	/// <summary>
	/// Copies the saved state onto a spawned character: stats, phase values, HP change history,
	/// status effects, AI indices, skill cooldowns and the crystal stat handler. It expects every
	/// other stage object to be spawned already, because effect casters are resolved from tiles.
	/// </summary>
	void ApplyStageObjectSnapInfo(GameSnapShotSystem.InGameSnapInfo.StageObjectSnapInfo stageObjectSnapInfo, Character stageObject)
	{
		if(stageObjectSnapInfo == null || stageObject == null)
			return;

		stageObject.stats.level = stageObjectSnapInfo.stats.level;
		stageObject.stats.exp = stageObjectSnapInfo.stats.exp;
		stageObject.stats.maxHp = stageObjectSnapInfo.stats.maxHp;
		stageObject.stats.hp = stageObjectSnapInfo.stats.hp;
		stageObject.stats.maxMp = stageObjectSnapInfo.stats.maxMp;
		stageObject.stats.mp = stageObjectSnapInfo.stats.mp;
		stageObject.stats.awakeningSkillUsed = stageObjectSnapInfo.stats.awakeningSkillUsed;

		stageObject.stats.maxStartHP = stageObjectSnapInfo.stats.maxStartHP;
		stageObject.stats.maxStartMP = stageObjectSnapInfo.stats.maxStartMP;
		stageObject.stats.startAP = stageObjectSnapInfo.stats.startAP;
		stageObject.stats.startDR = stageObjectSnapInfo.stats.startDR;
		stageObject.stats.startDGR = stageObjectSnapInfo.stats.startDGR;
		stageObject.stats.startHR = stageObjectSnapInfo.stats.startHR;
		stageObject.stats.startCR = stageObjectSnapInfo.stats.startCR;
		stageObject.stats.startMastery = stageObjectSnapInfo.stats.startMastery;
		stageObject.stats.startMovingRange = stageObjectSnapInfo.stats.startMovingRange;
		stageObject.stats.startCAR = stageObjectSnapInfo.stats.startCAR;
		stageObject.stats.startCADR = stageObjectSnapInfo.stats.startCADR;

		// Any phase value below 0.001, including 0 and negatives, is rewritten to 1.0 on the
		// snapshot entry itself before it is copied. For example, 0.0 and 0.0005 both become 1.0,
		// while 0.002 is kept.
		if(stageObjectSnapInfo.stats.phaseAP < 0.001f) stageObjectSnapInfo.stats.phaseAP = 1.0f;
		if(stageObjectSnapInfo.stats.phaseDR < 0.001f) stageObjectSnapInfo.stats.phaseDR = 1.0f;
		if(stageObjectSnapInfo.stats.phaseDGR < 0.001f) stageObjectSnapInfo.stats.phaseDGR = 1.0f;
		if(stageObjectSnapInfo.stats.phaseHR < 0.001f) stageObjectSnapInfo.stats.phaseHR = 1.0f;
		if(stageObjectSnapInfo.stats.phaseCR < 0.001f) stageObjectSnapInfo.stats.phaseCR = 1.0f;
		if(stageObjectSnapInfo.stats.phaseMastery < 0.001f) stageObjectSnapInfo.stats.phaseMastery = 1.0f;
		if(stageObjectSnapInfo.stats.phaseMovePoint < 0.001f) stageObjectSnapInfo.stats.phaseMovePoint = 1.0f;
		if(stageObjectSnapInfo.stats.phaseMPRegen < 0.001f) stageObjectSnapInfo.stats.phaseMPRegen = 1.0f;

		if(stageObjectSnapInfo.stats.phaseCAR < 0.001f) stageObjectSnapInfo.stats.phaseCAR = 1.0f;
		if(stageObjectSnapInfo.stats.phaseCADR < 0.001f) stageObjectSnapInfo.stats.phaseCADR = 1.0f;

		stageObject.data.phaseAP = stageObjectSnapInfo.stats.phaseAP;
		stageObject.data.phaseDR = stageObjectSnapInfo.stats.phaseDR;
		stageObject.data.phaseDGR = stageObjectSnapInfo.stats.phaseDGR;
		stageObject.data.phaseHR = stageObjectSnapInfo.stats.phaseHR;
		stageObject.data.phaseCR = stageObjectSnapInfo.stats.phaseCR;
		stageObject.data.phaseMastery = stageObjectSnapInfo.stats.phaseMastery;
		stageObject.data.phaseMovePoint = stageObjectSnapInfo.stats.phaseMovePoint;
		stageObject.data.phaseMPRegen = stageObjectSnapInfo.stats.phaseMPRegen;

		stageObject.data.phaseCAR = stageObjectSnapInfo.stats.phaseCAR;
		stageObject.data.phaseCADR = stageObjectSnapInfo.stats.phaseCADR;

		// With no recorded HP changes, one change is seeded at the current turn with the saved hp
		// and cause RestoreGame, and hpInitValue is set to -1 before RestoreChanges runs.
		if(stageObjectSnapInfo.statChangeSets.hpChangeSet.Count == 0)
		{
			byte currentTurnNo = GameSnapShotSystem.instance.inGameSnapInfo.playResume.currentTurnNo;
			int initHPValue = stageObjectSnapInfo.stats.hp;
			StatChangeSet.Change.Cause cause = StatChangeSet.CreateChangeCause(currentTurnNo, stageObject, StatChangeCauseKind.RestoreGame, initHPValue, 0, 0);
			stageObjectSnapInfo.statChangeSets.hpChangeSet.Add(new StatChangeSet.Change(initHPValue, cause));
			stageObjectSnapInfo.statChangeSets.hpInitValue = -1;
		}
		stageObject.stats.hpChangeSet.RestoreChanges(stageObjectSnapInfo.statChangeSets.hpChangeSet, stageObjectSnapInfo.statChangeSets.hpInitValue);

		// Each saved status effect is rebuilt with the caster that now stands on the saved caster
		// tile, or null if there is none. Effects whose skill data cannot be found are skipped.
		foreach(GameSnapShotSystem.InGameSnapInfo.StageObjectSnapInfo.StatusEffectSnapInfo statusEffectSnapInfo in stageObjectSnapInfo.statusEffects)
		{
			GameMapTile skillCasterTile = currentMap.FindTileWithText(statusEffectSnapInfo.skillCasterTileName);
			Character skillCasterCharacter = skillCasterTile ? skillCasterTile.character : null;

			SkillData skillData = SkillDataOverlappedManager.GetData(statusEffectSnapInfo.skillId, stageObject.instanceID);
			if(skillData == null)
			{
				continue;
			}

			Character copyBuffSkillCaster = null;
			// A copy-buff caster is looked up only when the snapshot names its tile.
			if(statusEffectSnapInfo.copyBuffSkillCasterTileName != null)
			{
				GameMapTile capyBuffSkillCasterTile = currentMap.FindTileWithText(statusEffectSnapInfo.copyBuffSkillCasterTileName);
				copyBuffSkillCaster = capyBuffSkillCasterTile ? capyBuffSkillCasterTile.character : null;
			}

			// The Skill is built with SkillFromType.Character, while the saved skillFromType is
			// passed to RestoreEffect separately.
			stageObject.effects.RestoreEffect(statusEffectSnapInfo.containerType, new Skill(skillCasterCharacter, skillData, statusEffectSnapInfo.rootSkillId, SkillFromType.Character), statusEffectSnapInfo.effectIndex, statusEffectSnapInfo.effectPower, statusEffectSnapInfo.turnNo, statusEffectSnapInfo.isInvoked, statusEffectSnapInfo.conditionCount, (SkillFromType)statusEffectSnapInfo.skillFromType, statusEffectSnapInfo.isCopiedEffect, statusEffectSnapInfo.copyBuffSkillId, copyBuffSkillCaster, statusEffectSnapInfo.trapTileName);
		}

		// Each AI subtype is tested on its own with as, so an AI object matching several of these
		// types gets every matching field restored. Raid monster and raid boss AIs read the same
		// two snapshot fields.
		CharactersAI aiData = stageObject.ai as CharactersAI;
		if(aiData != null)
		{
			aiData.restorePreUsedSkillIndex = stageObjectSnapInfo.aiData.MonsterAI_preUsedSkillIndex;

			MonsterBossAI monsterBossAi = aiData as MonsterBossAI;
			if(monsterBossAi != null)
			{
				monsterBossAi.restoreReserveNextUsingSkillIndex = stageObjectSnapInfo.aiData.MonsterBossAI_reserveNextUsingSkillIndex;
			}

			RaidMonsterAI raidMonsterAi = aiData as RaidMonsterAI;
			if(raidMonsterAi != null)
			{
				raidMonsterAi.restoreProgressTurn = stageObjectSnapInfo.aiData.GuildRaidMonster_ProgressTurn;
				raidMonsterAi.restoreNextAIIndex = stageObjectSnapInfo.aiData.GuildRaidMonster_NextAIIndex;
			}

			RaidMonsterBossAI raidMonsterBossAi = aiData as RaidMonsterBossAI;
			if(raidMonsterBossAi != null)
			{
				raidMonsterBossAi.restoreProgressTurn = stageObjectSnapInfo.aiData.GuildRaidMonster_ProgressTurn;
				raidMonsterBossAi.restoreNextAIIndex = stageObjectSnapInfo.aiData.GuildRaidMonster_NextAIIndex;
			}

			DefenseMonsterAI defenseMonsterAi = aiData as DefenseMonsterAI;
			if(defenseMonsterAi != null)
			{
				defenseMonsterAi.isFindTargetTile = stageObjectSnapInfo.aiData.IsFindTargetTile;
			}
		}
		
		// Refreshes visual effects after the status effects have been restored.
		stageObject.assets.UpdateAllVFXs();

		// Cooldowns are restored by skill id, and saved skills the character does not have are
		// skipped.
		foreach(GameSnapShotSystem.InGameSnapInfo.StageObjectSnapInfo.SkillSnapInfo skillSnapInfo in stageObjectSnapInfo.skillInfoList)
		{
			Skill skill = stageObject.skills.GetSkillWithID(skillSnapInfo.skillId);
			if(skill == null)
				continue;

			skill.SetRemainCoolTime(skillSnapInfo.remainCoolTime);
		}

		// Removing and then re-adding the handler leaves the crystal's stat updates subscribed to
		// WorldBossRaidManager only once, even if this runs again.
		if(stageObject.gametag.IsEqualTagName("crystal"))
		{
			stageObject.stats.OnUpdateStat -= WorldBossRaidManager.instance.OnUpdateStateShip;
			stageObject.stats.OnUpdateStat += WorldBossRaidManager.instance.OnUpdateStateShip;
		}
	}

	/// <summary>
	/// Restores stage-wide state that does not belong to a single stage object: resurrectable
	/// players, occupied tiles, switched tiles, tiles with a changed moving type, camera target,
	/// scores and the stat-change trace log.
	/// </summary>
	void RestoreMiscInfos()
	{
		_resurrectablePlayerCount = 0;
		foreach(GameSnapShotSystem.InGameSnapInfo.StageMiscSnapInfo.ResurrectablePlayerSnapInfo resurrectablePlayer in GameSnapShotSystem.instance.inGameSnapInfo.stageMisc.resurrectablePlayers)
		{
			// Only the first 5 saved entries are kept, in slots 0 to 4; later entries are skipped,
			// but the loop still runs to the end.
			if(_resurrectablePlayerCount >= 5)
				continue;

			GameMapTile spawnTile = currentMap.FindTileWithText(resurrectablePlayer.spawnTileName);
				// A creatureIdForItemData of -1 means the entry has no inventory data.
				InventoryCreatureData creatureItemData = resurrectablePlayer.creatureIdForItemData != -1L? InventoryCreatureManager.instance.GetItem(resurrectablePlayer.creatureIdForItemData) : null;

			_resurrectablePlayers[_resurrectablePlayerCount].dataId = resurrectablePlayer.dataId;
			_resurrectablePlayers[_resurrectablePlayerCount].spawnTile = spawnTile;
			_resurrectablePlayers[_resurrectablePlayerCount].directionType = resurrectablePlayer.directionType;
			_resurrectablePlayers[_resurrectablePlayerCount].spawningScale = resurrectablePlayer.spawningScale;
			_resurrectablePlayers[_resurrectablePlayerCount].tagName = resurrectablePlayer.tagName;
			_resurrectablePlayers[_resurrectablePlayerCount].creatureItemData = creatureItemData;
			_resurrectablePlayerCount++;
		}

		foreach(GameSnapShotSystem.InGameSnapInfo.StageMiscSnapInfo.OccupyTileSnapInfo occupiedTile in GameSnapShotSystem.instance.inGameSnapInfo.stageMisc.occupiedTiles)
		{
			GameMapTile tile = currentMap.FindTileWithText(occupiedTile.tileName);
			if(tile != null)
			{
				tile.SetOccupyType(occupiedTile.occupyCampType);
				// Called once for every occupied tile that resolves, with that tile's camp type.
				_currentMap.SetCurrentProcessOfOccupyTile(occupiedTile.occupyCampType);
			}
		}

		foreach( GameSnapShotSystem.InGameSnapInfo.StageMiscSnapInfo.SwitchTileSnapInfo switchTile in GameSnapShotSystem.instance.inGameSnapInfo.stageMisc.switchedTiles )
		{
			GameMapTile tile = currentMap.FindTileWithText(switchTile.tileName);
			if( tile != null )
			{
				// 스위치 타일은 프랍 이미지와 이동가능 여부로 체크한다.
				if( tile.IsEqualPropertySprite( switchTile.switchTileName ) == false ||
					tile.IsPropsMoving != switchTile.isEnableMove )
				{
					// Only tiles whose current sprite or movability differs from the snapshot are
					// restored and added to switchedTiles.
					tile.RestoreSwichTile( switchTile.switchTileName, switchTile.isEnableMove );
					_currentMap.switchedTiles.Add( tile );
				}
			}
		}

		foreach( GameSnapShotSystem.InGameSnapInfo.StageMiscSnapInfo.MovingTypeChangedTileSnapInfo switchTile in GameSnapShotSystem.instance.inGameSnapInfo.stageMisc.TypeChangedTiles )
		{
			GameMapTile tile = currentMap.FindTileWithText(switchTile.tileName);
			if( tile != null )
			{
				// 이동속성 변경 타일은 프랍 이미지와 이동가능 여부로 체크한다.
				if( tile.IsEqualPropertySprite( switchTile.switchTileName ) == false ||
					tile.IsPropsMoving != switchTile.isEnableMove )
				{
					// The moving-type change is applied only when the owner tile still holds a
					// character that has not dropped out. The tile is added to TypeChangedTiles
					// either way.
					GameMapTile ownerTile = currentMap.FindTileWithText(switchTile.ownerPositionName);

					if( ownerTile != null && ownerTile.character != null && ownerTile.character.DropOut == false )
					{
						tile.ChangeTileMovingType( switchTile.ChangedMovingType, switchTile.switchTileName, switchTile.RemainingTurn, ownerTile.character );
					}

					_currentMap.TypeChangedTiles.Add( tile );
				}
			}
		}

		GameMapTile cameraTargetTile = currentMap.FindTileWithText(GameSnapShotSystem.instance.inGameSnapInfo.stageMisc.cameraTargetTileName);
		if(cameraTargetTile != null)
		{
			// The camera moves to the saved target tile only if that tile name resolves.
			GameCamera.MoveTo(cameraTargetTile, 0.0f, 0.0f, false);
		}

		ScoreManager.instance.RestoreTotalScore(GameSnapShotSystem.instance.inGameSnapInfo.stageMisc.totalScore);
		AbusingScoreManager.instance.RestoreAbusingScore(GameSnapShotSystem.instance.inGameSnapInfo.stageMisc.abusingScore);

		StatChangeTraceLogManager.instance.RestoreTraceLog(GameSnapShotSystem.instance.inGameSnapInfo.stageMisc.statChangeTraceLog);
		StatChangeTraceLogManager.instance.IsDungeonToSendReplay = GameSnapShotSystem.instance.inGameSnapInfo.stageMisc.isDungeonToSendReplay;
		// The saved integer is cast back to AbusingScoreCauseKind.
		StatChangeTraceLogManager.instance.AnotherIsueToSendReplay = (AbusingScoreCauseKind)GameSnapShotSystem.instance.inGameSnapInfo.stageMisc.hasAnotherIsueToSendReplay;
	}

	/// <summary>
	/// Starts the resume sequence. The GUI is prepared first, the start GUI is shown, and play
	/// actually resumes in OnGameResumeGUI when that GUI finishes. World boss stages also start
	/// their camera coroutine.
	/// </summary>
	void ExecuteResumeGameEvent()
	{
		PreResumeGameGUI();
		ResumeGameGUI();

		if(stageType == GameStageType.WorldBoss)
		{
			StartCoroutine(IeWorldBossCamera());
		}
	}

	/// <summary>
	/// Writes the saved speed and auto settings into the *_ref fields only; ResumeGame later copies
	/// them into the live settings. Guild raid dungeons force auto play and use guild skills
	/// instead of lord skills. isStartGame stays false until ResumeGame sets it.
	/// </summary>
	void PreResumeGameGUI()
	{
		GameConfig.instance.dungeonTimeScale_ref = GameSnapShotSystem.instance.inGameSnapInfo.playConfig.playSpeedScale;
		GameConfig.instance.isAutoPlay_ref = GameSnapShotSystem.instance.inGameSnapInfo.playConfig.isAutoPlay;
		GameConfig.instance.isAutoLordSkill_ref = GameSnapShotSystem.instance.inGameSnapInfo.playConfig.isAutoLordSkill;

		if(stageType == GameStageType.GuildRaidDungeon)
		{
			GameConfig.instance.isAutoPlay_ref = true;		// GuildRaidDungeon is fixed IsAutoPlay
			GuildSkillManager.instance.CreateInfo();
		}
		else
			LordActiveSkillManager.instance.CreateInfo();

		isStartGame = false;

		SoundManager.PlayBGM(SoundSceneType.DungeonBattle);

		missionMgr.StartGame();


		GameGUI gameGUI = GUIManager.instance.GetWindow(WindowType.GameGUI) as GameGUI;
		gameGUI.OpenWindow();
		gameGUI.PreResumeGame();
	}

	void ResumeGameGUI()
	{
		if(missionMgr != null )
		{
			missionMgr.SetMissionToMissionGUI();
		}

		GameStartGUI gsGUI = GUIManager.instance.GetWindow(WindowType.GameStartGUI) as GameStartGUI;
		// Removing and then re-adding keeps OnGameResumeGUI subscribed once, even if the resume
		// GUI is shown more than once.
		gsGUI.OnCompleteGameStartEvent -= OnGameResumeGUI;
		gsGUI.OnCompleteGameStartEvent += OnGameResumeGUI;
		gsGUI.OnShowStartGUIStart();
	}

	void OnGameResumeGUI()
	{
		EventGenerator.instance.UpdateGUI(GUIEventType.Destory, WindowType.GameStartGUI);

		// ResumeGame reads inGameSnapInfo, so it has to run before UnLoadSnapShot.
		ResumeGame();

		// 게임 재개를 실제 시작하는 것은 여기 OnGameResumeGUI다.
		GameSnapShotSystem.instance.UnLoadSnapShot();
		InputController.instance.InitInpuControllerBattle();
	}

	/// <summary>
	/// Rebuilds live play state from playResume. It applies the staged settings, swaps camps if the
	/// opponent moved first, restores turn and member indices and the fixed seed, restores
	/// stage-specific skill effects, resumes managers, the map, camps, items and the GUI, and
	/// finally resumes the current camp's turn.
	/// </summary>
	void ResumeGame()
	{
		GameConfig.instance.dungeonTimeScale = GameConfig.instance.dungeonTimeScale_ref;
		GameConfig.instance.SetAutoPlay(GameConfig.instance.isAutoPlay_ref);
		GameConfig.instance.isAutoLordSkill = GameConfig.instance.isAutoLordSkill_ref;
		isStartGame = true;

		RegisterGameOverEvent();

		_firstTurnCamp = GameSnapShotSystem.instance.inGameSnapInfo.playResume.firstTurnCamp;
		// Swaps the camp objects and their indices together. Example: player camp P at index 0 and
		// opponent camp O at index 1 become allCamps [O, P] with _playerCampIndex 1 and
		// _opponentCampIndex 0, so allCamps[_playerCampIndex] is still P.
		if(_firstTurnCamp == GameCampType.Opponent0)
		{
			Camp swapTemp = allCamps[_playerCampIndex];
			allCamps[_playerCampIndex] = allCamps[_opponentCampIndex];
			allCamps[_opponentCampIndex] = swapTemp;

			int swapIndex = _playerCampIndex;
			_playerCampIndex = _opponentCampIndex;
			_opponentCampIndex = swapIndex;
		}

		// Turn number and camp index are set first. The following lines work through currentCamp,
		// and currentMemberIndex is set before currentMember is used to reach the opponent camp.
		_currentTurnNo = GameSnapShotSystem.instance.inGameSnapInfo.playResume.currentTurnNo;
		_currentCampIndex = GameSnapShotSystem.instance.inGameSnapInfo.playResume.currentCampIndex;
		currentCamp.currentMemberIndex = GameSnapShotSystem.instance.inGameSnapInfo.playResume.currentCampMemberIndex;
		currentCamp.currentMember.opponentCamp.currentMemberIndex = GameSnapShotSystem.instance.inGameSnapInfo.playResume.opponentCampMemberIndex;
		currentCamp.lastRemovedMemberIndex = GameSnapShotSystem.instance.inGameSnapInfo.playResume.currentCampLastRemovedMemberIndex;
		currentCamp.currentMember.opponentCamp.lastRemovedMemberIndex = GameSnapShotSystem.instance.inGameSnapInfo.playResume.opponentCampLastRemovedMemberIndex;
		currentCamp.SetStartMemberCount(GameSnapShotSystem.instance.inGameSnapInfo.playResume.currentCampStartMemberCount);
		currentCamp.currentMember.opponentCamp.SetStartMemberCount(GameSnapShotSystem.instance.inGameSnapInfo.playResume.opponentCampStartMemberCount);
		GameRule.fixedSeed = GameSnapShotSystem.instance.inGameSnapInfo.playResume.currentFixedSeed;

		// Guild raid dungeons restore guild skill effects, world boss stages rebuild and restore
		// crystal skills, and all other stages restore lord skill influences.
		if(stageType == GameStageType.GuildRaidDungeon)
		{
			GuildSkillManager.instance.RestoreGuildSkillEffect(GameSnapShotSystem.instance.inGameSnapInfo.guildSkillIEffectList);
		}
		else if(stageType == GameStageType.WorldBoss)
		{
			CrystalSkillManager.instance.CreateInfo();
			CrystalSkillManager.instance.RestoreCrystalSkillEffect(GameSnapShotSystem.instance.inGameSnapInfo.crystalSkillIEffectList);
		}
		else
		{
			LordActiveSkillManager.instance.RestoreInfluences(GameSnapShotSystem.instance.inGameSnapInfo.lordSkillInfluences);
		}

		BattleManager.instance.tagManager.ResumeGame();

		StatChangeTraceLogManager.instance.ResumeGame();

		ScoreManager.instance.ResumeGame();
		AbusingScoreManager.instance.ResumeGame();

		currentMap.ResumeGame();

		foreach(Camp camp in allCamps)
		{
			camp.ResumeGame();
		}

		foreach(MapItem item in _items)
		{
			item.ResumeGame();
		}

		GameGUI gameGUI = GUIManager.instance.GetWindow(WindowType.GameGUI) as GameGUI;
		gameGUI.ResumeGame();
		EventGenerator.instance.UpdateGUI(GUIEventType.EnableDungeonMenu, WindowType.MenuButtonGUI);

		// Runs last, after every subsystem has been resumed.
		ResumeCampTurn();
	}

	void ResumeCampTurn()
	{
		// Listeners get the current camp type and turn number before the camp resumes its turn.
		if(OnStartTurnEvent != null)
			OnStartTurnEvent(currentCamp.campType, currentTurnNo);
		currentCamp.ResumeTurn();
	}

	/// <summary>
	/// Shows the tutorial fade sprite at alpha 1.0 and lowers it by 0.005 each frame. Once alpha
	/// reaches 0.5, after about 100 frames, it removes the cover screen object and ends.
	/// </summary>
	IEnumerator IEPvpCoverScreen()
	{
		UISprite fadeScreenSprite = GUIManager.instance.tutorialGUIManager.fadeScreenSprite;
		fadeScreenSprite.alpha = 1.0f;
		fadeScreenSprite.gameObject.SetActive(true);
		while( true )
		{
			fadeScreenSprite.alpha -= 0.005f;
			if( fadeScreenSprite.alpha <= 0.5f )
			{
				GUIManager.instance.tutorialGUIManager.RemoveGUIObject(TutorialGUIRes.cover_screen);
				break;
			}
			yield return null;
		}
	}

	/// <summary>
	/// Decides whether the hero event runs for the current dungeon. Two specific dungeon ids return
	/// true until they are cleared, and a third always returns false. For other uncleared dungeons,
	/// a first reward with resourceType 18 is checked first, then each gene in the client reward.
	/// The result is true if any of them would complete a hero the player does not own.
	/// </summary>
	bool IsExcuteHeroEvent()
	{
		int dungeonIndex = DungeonManager.instance.curDungeonId;

		if(dungeonIndex == 1052736)
		{
			if(DungeonManager.instance.isClearDungeon(1052736))
			{
				return false;
			}
			return true;
		}

		if(dungeonIndex == 1052800)
		{
			if(DungeonManager.instance.isClearDungeon(1052800))
			{
				return false;
			}
			return true;
		}

		if(dungeonIndex == 1052801)
		{
			return false;
		}

		// The first reward is considered only while the dungeon is not cleared; the client reward
		// check below runs in both cases.
		if(DungeonManager.instance.isClearDungeon(dungeonIndex) == false)
		{
			FirstRewardData firstRewardData = FirstRewardDataManager.GetData(dungeonIndex);
			if(firstRewardData != null && firstRewardData.resourceType == 18)
			{
				if(IsOptainHeroInDungeon(firstRewardData.id, firstRewardData.resourceCount))
					return true;
			}
		}
		DungeonClientReward rewardData = LordUserManager.instance.dungeonClientReward;
		if(rewardData == null)
		{
			return false;
		}

		for(int i = 0; i < rewardData.optainGenes.Count; i++)
		{
			if( IsOptainHeroInDungeon(rewardData.optainGenes[i].geneID,rewardData.optainGenes[i].count) )
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Returns false if the gene is unknown or the player already owns a creature whose level-1 id
	/// maps to the same gene. Otherwise it returns true when haveCount plus the obtained count
	/// reaches needCount. Example: haveCount 8 and count 2 against needCount 10 gives true; against
	/// 11 it gives false.
	/// </summary>
	bool IsOptainHeroInDungeon(int geneID,int geneOptainCount)
	{
		GeneData geneData = GeneDataManager.instance.GetGeneData(geneID);
		if( geneData == null)
		{
			return false;
		}
		foreach (InventoryCreatureData item in InventoryCreatureManager.instance.creatureItems)
		{
			int tempCreatureId = GameRule.GetCreatureID(item.dataId, 1);
			GeneData tempGeneData = GeneDataManager.instance.GetGeneData(tempCreatureId);
			if(tempGeneData == null)
			{
				continue;
			}
			if( geneData.geneID == tempGeneData.geneID)
			{
				return false;
			}
		}

		if( geneData.haveCount + geneOptainCount >= geneData.needCount)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Clears the stage in order: players, monsters, map objects, then dropped-out objects. The
	/// first three do nothing unless isWin is true.
	/// </summary>
	private void DestorySpawnCharacter(bool isWin)
	{
		DestorySpawnPlayer(isWin);
		DestorySpawnMonster(isWin);
		DestorySpawnMapObject(isWin);
		DestoryDropOutObject();

	}
	/// <summary>
	/// Players are removed only on a win with an end-game event. The camp is copied into an array
	/// first so that DropOutCharacter is never called while the camp is being enumerated.
	/// </summary>
	void DestorySpawnPlayer(bool isWin)
	{
		if (!isWin)
			return;

		if (isWin && !isHasEndGameEvent)
			return;

		int k = 0;

		Player[] players = new Player[instance.playerCamp.Count];
		foreach (Player player in instance.playerCamp)
		{
			players[k] = player;
			k++;
		}

		for (int i = 0; i < players.Length; ++i)
		{
			if (players[i] == null)
				continue;

			EffectManager.SetAlpha(players[i].gameObject, 0.0f, 0.1f);
			players[i].InstantlyDestroyEffect();
			instance.DropOutCharacter(players[i]);
		}
	}
	/// <summary>
	/// Monsters are removed on any win, with no end-game event check. Each one is faded, its
	/// effects are destroyed, and it is dropped out from an array copy of the camp.
	/// </summary>
	void DestorySpawnMonster(bool isWin)
	{
		if (!isWin)
			return;

		int k = 0;

		Monster[] monsters = new Monster[instance.opponentCamp.Count];
		foreach (Monster monster in instance.opponentCamp)
		{
			monsters[k] = monster;
			k++;
		}

		for (int i = 0; i < monsters.Length; ++i)
		{
			if (monsters[i] == null)
				continue;

			EffectManager.SetAlpha(monsters[i].gameObject, 0.0f, 0.1f);
			monsters[i].InstantlyDestroyEffect();
			instance.DropOutCharacter(monsters[i]);
		}
	}

	/// <summary>
	/// Map objects are removed on a win. Only in Defense stages does this also require an end-game
	/// event.
	/// </summary>
	void DestorySpawnMapObject(bool isWin)
	{

		if (!isWin)
			return;

		if (stageType == GameStageType.Defense)
		{
			if (isWin && !isHasEndGameEvent)
				return;
		}

		int k = 0;

		MapObject[] mapObjects = new MapObject[instance.mapobjCamp.Count];
		foreach (MapObject mapObject in instance.mapobjCamp)
		{
			mapObjects[k] = mapObject;
			k++;
		}

		for (int i = 0; i < mapObjects.Length; ++i)
		{
			if (mapObjects[i] == null)
				continue;

			instance.DropOutCharacter(mapObjects[i]);
		}
	}

	/// <summary>
	/// Delegate.RemoveAll with the same delegate as both source and value removes every invocation,
	/// leaving each event with no subscribers.
	/// </summary>
	public void RemoveEvent()
	{
		OnEndGameEvent = (OnEndGameHandler)Delegate.RemoveAll(OnEndGameEvent, OnEndGameEvent);
		OnReadyGameEvent = (OnReadyGameHandler)Delegate.RemoveAll(OnReadyGameEvent, OnReadyGameEvent);
		OnStartTurnEvent = (OnStartTurnHandler)Delegate.RemoveAll(OnStartTurnEvent, OnStartTurnEvent);
		OnCampEndTurnEvent = (OnEndTurnHandler)Delegate.RemoveAll(OnCampEndTurnEvent, OnCampEndTurnEvent);
		OnEndTurnMemberEvent = (OnEndGameHandler)Delegate.RemoveAll(OnEndTurnMemberEvent, OnEndTurnMemberEvent);
		OnRegisterSpawnMemberEvent = (OnRegisterMissionMemberHandler)Delegate.RemoveAll(OnRegisterSpawnMemberEvent, OnRegisterSpawnMemberEvent);
		OnLoadProgressEvent = (OnLoadProgressHandler)Delegate.RemoveAll(OnLoadProgressEvent, OnLoadProgressEvent);
	}

	/// <summary>
	/// Unsubscribes each non-null camp's events and then empties allCamps.
	/// </summary>
	private void RemoveCamp()
	{
		foreach (Camp camp in allCamps)
		{
			if (camp == null)
				continue;

			camp.RemoveEvent();
		}

		allCamps.Clear();
	}
}
