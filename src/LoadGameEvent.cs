/*
 * Builds event hierarchies from pipe-separated text lines. Each event becomes a child GameObject
 * holding a GameEvent, one EventTrigger component and its EventAction components, all under an
 * inactive root. Text comes from dungeon assets, tutorial bundles or a serialized string; the
 * restore path deserializes components instead of letting them set themselves up. GetTagSpawnName
 * searches the same line format to turn a tag into a monster or map object name, and
 * GetMissionTargetName turns an offensive-setup mission into display text.
 */
using UnityEngine;
using System;


public class LoadGameEvent
{
    public LoadGameEvent()
    {
    }

    /// <summary>
    /// Returns null when the dungeon has no text asset for eventName; otherwise returns the root
    /// built from that asset.
    /// </summary>
    public GameObject LoadGameEvents(string eventName, string dungeonName, string stageSubjectPath, Transform parentTrans)
    {
        GameObject retGameEvents = null;

        TextAsset textAsset = ResourceManager.GetDungeonTextAsset(dungeonName, stageSubjectPath, eventName);

        if (textAsset == null)
        {
            return retGameEvents;
        }

        retGameEvents = CreateGameEvent(eventName, parentTrans, textAsset.text, false, false);

        if (retGameEvents == null)
        {
            return null;
        }

        return retGameEvents;
    }

    public GameObject LoadTutorialGameEvents(string fileName, Transform parentPanel)
    {
        GameObject retGameEvents = null;

        // Tutorial events come from an asset bundle under /Resources/Tutorial/ and are built with
        // the tutorial flag set.
        string bundlePath = ResourceManager.GetAssetBundlePath("/Resources/Tutorial/", fileName, false);
        var textAsset = ResourceManager.LoadResourceFromAssetBundle<TextAsset>(bundlePath, fileName, true);

        if (textAsset == null)
        {
            return null;
        }

        retGameEvents = CreateGameEvent(fileName, parentPanel, textAsset.text, true, false);

        if (retGameEvents == null)
        {
            return null;
        }

        return retGameEvents;
    }

    /// <summary>
    /// Each event takes a block of lines: a header whose field 1 names the child object, a trigger
    /// line whose field 0 is a component type name, a count line whose field 1 is the action count,
    /// then that many action lines. For example, "E|Door", "TrigX|..", "N|2", "ActA|..", "ActB|.."
    /// yields a child named Door with one trigger and two actions.
    /// </summary>
    private GameObject CreateGameEvent(string eventName, Transform parentTrans, string strData, bool isSetTutorial, bool isRestore)
    {
        GameObject newGameObject = new GameObject(eventName);
        Transform tnewGameObject = newGameObject.transform;
        tnewGameObject.parent = parentTrans;

        // The root is deactivated before any children or components are added, so those components
        // stay dormant until a caller activates the root.
        newGameObject.SetActive(false);
        GameObject subgo;
        Transform tsubgo;

        string[] textline = strData.Split('\n');

        string[] sTrigger;
        string[] splitValue;
        int i = 0, maxline = textline.Length, actionnum = 0;
        while (true)
        {
            splitValue = textline[i].Split('|');
            // A header with at most one field ends parsing, which is how a blank line stops the
            // loop.
            if (IsChkData(1, splitValue.Length))
                break;

            i++;
            if (IsEndLine(i, maxline))
                break;

            //create trigger
            subgo = new GameObject(splitValue[1]);
            tsubgo = subgo.transform;
            tsubgo.parent = tnewGameObject;
            LoadTriggerType(tsubgo, textline[i], isSetTutorial, isRestore);

            i++;
            if (IsEndLine(i, maxline))
                break;

            sTrigger = textline[i].Split('|');
            if (IsChkData(1, sTrigger.Length))
                break;
            // int.Parse throws on a non-numeric action count.
            actionnum = int.Parse(sTrigger[1]);

            i++;
            if (IsEndLine(i, maxline))
                break;

            // Each action consumes one line; running out of lines stops the block early.
            for (int j = 0; j < actionnum; j++)
            {
                //action type loading...
                LoadActionType(tsubgo, textline[i], isRestore);
                i++;
                if (IsEndLine(i, maxline))
                    break;
            }

            // Stops once at most one line remains, so a final leftover line, such as the empty
            // string after a trailing newline, is never read as a header.
            if (IsEndLine(i, maxline - 1))
                break;
        }
        // The root is returned even when parsing stopped partway, holding whatever events were
        // built up to that point.
        return newGameObject;
    }

    //Utility
    private bool IsEndLine(int curlen, int maxlen)
    {
        if (curlen < maxlen)
            return false;
        return true;
    }

    /// <summary>
    /// True when a split line has no field beyond index min; for example, min 1 with a single
    /// field.
    /// </summary>
    private bool IsChkData(int min, int cur)
    {
        if (cur <= min)
            return true;
        return false;
    }

    //Tool...Create
    private void LoadTriggerType(Transform trans, string triggerdata, bool isSetTuto, bool isRestore)
    {
        // The GameEvent is added before the trigger so LoadActionType can find it on the same
        // object. The type named in field 0 is added by name and cast to EventTrigger.
        GameEvent _event = trans.gameObject.AddComponent<GameEvent>();
        string[] evttype = triggerdata.Split('|');
        
        if(evttype.Length <= 0)
            return;

        var component = trans.gameObject.AddComponent(evttype[0]);
        if (isRestore)
            (component as EventTrigger).DeserializeAsCsv(evttype);
        else
            (component as EventTrigger).SelfCreateTrigger(evttype);

        _event.trigger = (component as EventTrigger);
    }

    private void LoadActionType(Transform trans, string actiondata, bool isRestore)
    {
        // Without a GameEvent from LoadTriggerType the action line is ignored. A line with an
        // empty first field is skipped too, yet it still counts toward the block's action total.
        GameEvent _event = trans.gameObject.GetComponent<GameEvent>();
        if (_event == null) {
            return;
        }
        string[] evttype = actiondata.Split('|');

        if (evttype.Length <= 0) {
            return;
        }
        if (string.IsNullOrEmpty(evttype[0])) {
            return;
        }

        var component = trans.gameObject.AddComponent(evttype[0]);

        if (isRestore) {
            (component as EventAction).DeserializeAsCsv(evttype);
        } else {
            (component as EventAction).SelfSetupData(evttype);
        }

        _event.AddAction((component as EventAction));
    }

    //Tool...Restore
    public GameObject RestoreGameEvents(string eventName, string serializedObjectData, Transform parentTrans)
    {
        GameObject retGameEvents = CreateGameEvent(eventName, parentTrans, serializedObjectData, false, true);

        return retGameEvents;
    }

    /// <summary>
    /// Finds the first line containing the tag as a whole pipe-delimited field; the field after the
    /// tag names the kind and the next holds the id. For "..|T1|Monster|5|..", seq points at
    /// Monster, and id 5 resolves through MonsterData to its creature's name; MapObject ids give
    /// the object name. Lines that fail to resolve are skipped, and empty is returned if none
    /// resolve.
    /// </summary>
    public string GetTagSpawnName(TextAsset textAsset, string findTag)
    {
        if (textAsset == null)
            return string.Empty;

        string objectName = string.Empty;
        string[] textlines = textAsset.text.Split('\n');

        string condition = ("|" + findTag + "|");
        for (int i = 0; i < textlines.Length; i++)
        {
            if (textlines[i].Contains(condition) == false)
                continue;

            // 어떤 Index의 값인지 찾는다. 
            int seq = 0;
            var split = textlines[i].Split('|');
            for (int j = 0; j < split.Length; j++)
            {
                if (split[j].Equals(findTag) == false)
                    continue;

                seq = j + 1;
                break;
            }
            // 캐릭터인가?
            if (split[seq].Equals("Monster") == true)
            {
                int id = -1;
                if (int.TryParse(split[seq + 1], out id) == false)
                    continue;

                MonsterData monsterData = MonsterDataManager.GetData(id);
                if (monsterData == null)
                    continue;

                CreatureData creatureData = CreatureDataManager.GetData(monsterData.creatureid);
                if (creatureData != null)
                    return creatureData.name;
            }
            // 맵오브젝트 인가
            else if (split[seq].Equals("MapObject") == true)
            {
                int id = -1;

                if (int.TryParse(split[seq + 1], out id) == false)
                    continue;

                MapObjectData mapObjectData = MapObjectDataManager.GetData(id);

                if (mapObjectData != null)
                    return mapObjectData.objectName;
            }
        }

        return string.Empty;
    }

    /// <summary>
    /// Only the SetOffensive subtypes produce text: the level limit as a number, an epic
    /// character's name, or a limited epic character's title and name. Job type, unknown types and
    /// missing creatures give an empty string. The event is cast with as, so for these cases it
    /// must be a SubSetOffensive.
    /// </summary>
    public string GetMissionTargetName(GameMissionEvent missionEvent)
    {
        switch (missionEvent.subMissionType)
        {
            case MISSIONTYPE.SETOFFENSIVE_LIMITLEVEL:
                SubSetOffensive setOffensiveLimitLevel = missionEvent as SubSetOffensive;

                return setOffensiveLimitLevel.GetLimitLevel.ToString();
            case MISSIONTYPE.SETOFFENSIVE_JOBTYPE:
                break;
            case MISSIONTYPE.SETOFFENSIVE_EPICCHARACTER:
                SubSetOffensive setOffensiveEpicCharacter = missionEvent as SubSetOffensive;

                CreatureData creatureData = CreatureDataManager.GetData(setOffensiveEpicCharacter.GetSpecialPlayerID);

                if (creatureData != null)
                    return creatureData.name;

                break;
            case MISSIONTYPE.SETOFFENSIVE_LIMIT_EPICCHARACTER:
                SubSetOffensive setOffensiveLimitEpicCharacter = missionEvent as SubSetOffensive;

                CreatureData epicCreatureData = CreatureDataManager.GetData(setOffensiveLimitEpicCharacter.GetLimitPlayerID);

                if (epicCreatureData != null)
                    return string.Format("{0} {1}", epicCreatureData.title, epicCreatureData.name);

                break;
        }

        return string.Empty;
    }
}
