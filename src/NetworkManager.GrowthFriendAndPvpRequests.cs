/*
 * Builds the client's request packets for growth, mail, friends, mercenaries, expeditions,
 * tutorials, attendance, PvP and shop actions and hands each one to _Send. Most methods create one
 * packet, fill its fields from the arguments or from other singletons such as PVPManager and
 * ShopManager, and send it to the game, shop or exception-log URL with a WWWOnPacket callback that
 * will receive the reply. The bool they return is whatever _Send reports. Many lookups zero
 * PacketLockManager.instance.waitingServerTime, and two methods register their packet with
 * AddPacketResend, in both cases only after _Send succeeds. PvP result packets are also saved as
 * JSON through ES2 under Global.tagSave, so the fallback methods can load the last one and send it
 * again.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;
using System.Security.Cryptography;
using Ionic.Zlib;

public partial class NetworkManager : MonoBehaviour{
	#region 앰프 강화시 룬 교환 기능
	/// <summary>
	/// Swaps runes between two creature instances. The slot list is turned into an array with
	/// List.ToArray, which copies its current contents, so later changes to the caller's list do
	/// not reach the packet; a null list throws before anything is sent.
	/// </summary>
	public bool SendExchangeRune( long crs_idx_01, long crs_idx_02, List<int> slot_list, string shop_code )
	{
		Packet_RUNE_SWAP packet = new Packet_RUNE_SWAP();
		packet.crs_idx_01 = crs_idx_01;
		packet.crs_idx_02 = crs_idx_02;
		packet.slot_list = slot_list.ToArray();
		packet.shop_code = shop_code;
		return _Send( NetworkDefine.urlGameServer, packet, new WWWOnPacket(OnExchangeRune) );
	}
	#endregion

	#region 아이템 초월
	/// <summary>
	/// Transcendence that uses another equipment instance as the material: stuff_idx carries that
	/// instance and item_code is set to the text "-1", so the item-code field is filled but holds
	/// no real item.
	/// </summary>
	public bool SendTranscendEquipmentByEquipment( long equip_base_idx, long equip_material_idx )
	{
		Packet_TRANSCEND_EQUIPMENT packet = new Packet_TRANSCEND_EQUIPMENT();
		packet.base_idx = equip_base_idx;
		packet.stuff_idx = equip_material_idx;
		packet.material_type = (byte)enumTRANSCENDENCE_TYPE.EQUIPMENT;
		packet.item_code = "-1";
		return _Send( NetworkDefine.urlGameServer, packet, new WWWOnPacket(OnTranscendEquipmentByEquipment) );
	}
	/// <summary>
	/// Item-based variant of the same packet: here stuff_idx is -1 and item_code holds the item ID
	/// as uppercase hex, for example item 4660 becomes "1234". Both variants send their reply to
	/// OnTranscendEquipmentByEquipment.
	/// </summary>
	public bool SendTranscendEquipmentByItem( long equip_base_idx, int item_id )
	{
		Packet_TRANSCEND_EQUIPMENT packet = new Packet_TRANSCEND_EQUIPMENT();		
		packet.base_idx = equip_base_idx;
		packet.stuff_idx = -1;
		packet.material_type = (byte)enumTRANSCENDENCE_TYPE.ITEM;
		packet.item_code = item_id.ToString("X");
		return _Send( NetworkDefine.urlGameServer, packet, new WWWOnPacket(OnTranscendEquipmentByEquipment) );
	}
	#endregion
	#region 코스추
	public bool SendSetCostume( long creatureInstanceID, long costumeInstanceID )
	{
		Packet_SET_COSTUME packet = new Packet_SET_COSTUME();
		packet.costume_idx = costumeInstanceID;
		packet.crs_idx = creatureInstanceID;
		return _Send( NetworkDefine.urlGameServer, packet, new WWWOnPacket(OnSetCostume) );
	}
	#endregion

	#region 소장함 (소울기어 제작, 제작 후 장비 코스추 등록)
	/// <summary>
	/// Requests crafting a soul gear from a table entry; the table ID goes as uppercase hex (255
	/// becomes "FF") and the item instance as a raw long.
	/// </summary>
	public bool SendSoulGearMake(int soulGearTableID, long itemInstanceID)
	{
		//아이템 서버에게 아이템 제작을 요청한다.		
		Packet_SOULGEAR_MAKE packet = new Packet_SOULGEAR_MAKE();
		packet.sg_code = soulGearTableID.ToString("X");
		packet.item_idx = itemInstanceID;
		return _Send( NetworkDefine.urlGameServer, packet, new WWWOnPacket(OnSoulGearMake) );
	}

	public bool SendSetSoulGear(long creatureInstanceID, long soulGearInstanceID)
	{
		Packet_SOULGEAR_SET packet = new Packet_SOULGEAR_SET();
		packet.sg_idx = soulGearInstanceID;
		packet.crs_idx = creatureInstanceID;
	
		return _Send( NetworkDefine.urlGameServer, packet, new WWWOnPacket(OnSetSoulGear) );
	}
	#endregion

	#region 소울기어 슬롯 강화
	/// <summary>
	/// The soul gear instance being enchanted is sent as sg_idx and the consumed item instance as
	/// item_idx.
	/// </summary>
	public bool SendSoulGearEnchant(long base_idx, long itemInstanceID)
	{
		Packet_SOULGEAR_ENCHANT packet = new Packet_SOULGEAR_ENCHANT();
		packet.sg_idx = base_idx;
		packet.item_idx = itemInstanceID;
		return _Send(NetworkDefine.urlGameServer, packet, new WWWOnPacket(OnSoulGearEnchant));
	}
	#endregion

	#region 로드 로비(이름변경)
	public bool SendCheckNickName(string nick_name)
	{
		Packet_CHECK_NICK_NAME packet = new Packet_CHECK_NICK_NAME();
		packet.nick_name = nick_name;

		return _Send(NetworkDefine.urlGameServer, packet, new WWWOnPacket(OnCheckNickName));
	}
	#endregion

	#region 크리쳐 스킬 레벨업
	/// <summary>
	/// Both the gene ID and the skill table ID are sent as uppercase hex strings, for example gene
	/// 10 and skill 300 become "A" and "12C".
	/// </summary>
	public bool SendSkillLevelupCreature(int geneID, int skillTableID)
	{
		Packet_SKILL_LEVELUP_CREATURE packet = new Packet_SKILL_LEVELUP_CREATURE();
		packet.gene_code = geneID.ToString("X");
		packet.skill_code = skillTableID.ToString("X");

		return _Send(NetworkDefine.urlGameServer, packet, new WWWOnPacket(OnSkillLevelupCreature));
	}
	#endregion

	#region 크리쳐 부활(환생)
	public bool SendRebirthCreature(long crs_idx)
	{
		Packet_REBIRTH_CREATURE packet = new Packet_REBIRTH_CREATURE();
		packet.crs_idx = crs_idx;

		return _Send(NetworkDefine.urlGameServer, packet, new WWWOnPacket(OnRebirthCreature));
	}
	/// <summary>
	/// Rebirth paid for with an item: unlike SendRebirthCreature it also sends the item instance
	/// and replies go to a separate handler.
	/// </summary>
	public bool SendInstantlyRebirthCreature(long crs_idx, long item_idx)
	{
		Packet_REBIRTH_CREATURE_USE_ITEM packet = new Packet_REBIRTH_CREATURE_USE_ITEM();
		packet.crs_idx = crs_idx;
		packet.item_idx = item_idx;

		return _Send(NetworkDefine.urlGameServer, packet, new WWWOnPacket(OnInstantlyRebirthCreature));
	}
	#endregion

	public bool SendTakeCreature(string crs_code)
	{
		Packet_TAKE_CREATURE packet = new Packet_TAKE_CREATURE();
		packet.crs_code = crs_code;

		return _Send(NetworkDefine.urlGameServer, packet, new WWWOnPacket(OnTakeCreature));
	}

	#region 스토리
	public bool SendReadSubStory(int ss_code)
	{
		Packet_READ_SUB_STORY packet = new Packet_READ_SUB_STORY();
		packet.ss_code = ss_code;

		return _Send(NetworkDefine.urlGameServer, packet, new WWWOnPacket(OnReadSubStory));
	}
	public bool SendRecvRewardSubStory(int ss_code)
	{
		Packet_RECV_REWARD_SUB_STORY packet = new Packet_RECV_REWARD_SUB_STORY();
		packet.ss_code = ss_code;

		return _Send(NetworkDefine.urlGameServer, packet, new WWWOnPacket(OnRecvRewardSubStory));
	}
	public bool SendGetMyReadSubStoryInfo()
	{
		Packet_GET_MY_READ_SUB_STORY_INFO packet = new Packet_GET_MY_READ_SUB_STORY_INFO();
		return _Send(NetworkDefine.urlGameServer, packet, new WWWOnPacket(OnGetMyReadSubStory));
	}
	#endregion

	#region 이벤트
	public bool SendGetOnTimeEventTable()
	{
		Packet_GET_EVENT_TABLE packet = new Packet_GET_EVENT_TABLE();
		return _Send(NetworkDefine.urlGameServer, packet, new WWWOnPacket(OnGetOnTimeEventTable));
	}
	public bool SendGetEventReward()
	{
		Packet_GET_EVENT_REWARD packet = new Packet_GET_EVENT_REWARD();
		return _Send(NetworkDefine.urlGameServer, packet, new WWWOnPacket(OnGetEventReward));
	}
	#endregion

	#region 친구 정보
	/// <summary>
	/// Friend list request; the packet carries no fields.
	/// </summary>
	public bool SendGetFriendList()
    {
        Packet_GET_FRIEND_LIST packet = new Packet_GET_FRIEND_LIST();
		if( _Send(NetworkDefine.urlGameServer, packet, new WWWOnPacket(OnGetFriendList)) ) {
			// The waiting timer is zeroed only when the current scene is not the Lobby, and only
			// after a successful send; in the Lobby it keeps its value.
			if( GameApp.instance.gameSceneType != eGameState.Lobby ) {
				PacketLockManager.instance.waitingServerTime = 0.0f;
			}
            return true;
        }
        return false;
    }

    /// <summary>
    /// Unlike SendGetFriendList, the timer is zeroed after every successful send, regardless of
    /// scene.
    /// </summary>
    public bool SendGetFriendReqList()
    {
        Packet_GET_FRIEND_REQ_LIST packet = new Packet_GET_FRIEND_REQ_LIST();
        if (_Send(NetworkDefine.urlGameServer, packet, new WWWOnPacket(OnGetFriendReqList)))
        {
			PacketLockManager.instance.waitingServerTime = 0.0f;
            return true;
        }
        return false;
    }
	/// <summary>
	/// Mail summary request used at login. It uses the same packet type as SendGetMailInfo but a
	/// different reply handler.
	/// </summary>
	public bool SendGetMailInfoOnLogin()
	{
		Packet_GET_MAIL_INFO packet = new Packet_GET_MAIL_INFO();
		bool isWork = _Send(NetworkDefine.urlGameServer, packet, new WWWOnPacket(OnGetMailInfoOnLogin));

		// The packet is registered for resending only if the first send succeeded, using the same
		// command, packet object and callback.
		if ( isWork )
			AddPacketResend(packet.CMD, packet, new WWWOnPacket(OnGetMailInfoOnLogin));

		return isWork;
	}

	/// <summary>
	/// Same request as SendGetMailInfoOnLogin but without resend registration; the waiting timer is
	/// zeroed only outside the Lobby.
	/// </summary>
	public bool SendGetMailInfo()
	{

		Packet_GET_MAIL_INFO packet = new Packet_GET_MAIL_INFO();
		

		if( _Send(NetworkDefine.urlGameServer, packet, new WWWOnPacket(OnGetMailInfo)) )
		{
			if (GameApp.instance.gameSceneType != eGameState.Lobby)
			{
				PacketLockManager.instance.waitingServerTime = 0.0f;
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// Requests one page of mail of a given kind; mailID and count_of_list are passed through
	/// unchanged to tell the server where the page starts and how many entries to return.
	/// </summary>
	public bool SendGetMailList(MailKind mailKind, long mailID, int count_of_list)
	{
		Packet_GET_MAIL_LIST packet = new Packet_GET_MAIL_LIST();
		packet.m_kind = mailKind;
		packet.mail_idx = mailID;
		packet.count_of_list = count_of_list;

		if (_Send(NetworkDefine.urlGameServer, packet, new WWWOnPacket(OnGetMailList)))
		{			
			PacketLockManager.instance.waitingServerTime = 0.0f;		
			return true;
		}
		return false;
	}

    /// <summary>
    /// The nickname is sent as given, including the empty default.
    /// </summary>
    public bool SendSearchFriend(string nickName = "")
    {
        Packet_REQ_SEARCH_FRIEND packet = new Packet_REQ_SEARCH_FRIEND();
        packet.look_for_nick = nickName;
        if (_Send(NetworkDefine.urlGameServer, packet, new WWWOnPacket(OnSearchFriend)))
        {
			PacketLockManager.instance.waitingServerTime = 0.0f;
            return true;
        }
        return false;
    }

	/// <summary>
	/// Sends the same search packet as SendSearchFriend; only the reply handler differs, so the
	/// same server answer is handled by OnSearchOtherLord instead.
	/// </summary>
	public bool SendSearchOtherLord(string nickName = "")
	{
		Packet_REQ_SEARCH_FRIEND packet = new Packet_REQ_SEARCH_FRIEND();
		packet.look_for_nick = nickName;
		if( _Send(NetworkDefine.urlGameServer, packet, new WWWOnPacket(OnSearchOtherLord)) ) {
			PacketLockManager.instance.waitingServerTime = 0.0f;
			return true;
		}
		return false;
	}

    public bool SendReqAddFriend(long userID)
    {
        Packet_REQ_ADD_FRIEND packet = new Packet_REQ_ADD_FRIEND();
        packet.req_lord_idx = userID;
        return _Send(NetworkDefine.urlGameServer, packet, new WWWOnPacket(OnReqAddFriend));
    }

    /// <summary>
    /// Answers a friend request: listIdx and reqIndx identify the request entry and the requesting
    /// lord, and accept carries the yes or no.
    /// </summary>
    public bool SendAcceptFriend(long listIdx, long reqIndx, bool accept)
    {
        Packet_ACCEPT_FRIEND packet = new Packet_ACCEPT_FRIEND();
        packet.list_idx = listIdx;
        packet.friend_idx = reqIndx;
        packet.accept = accept;
        return _Send(NetworkDefine.urlGameServer, packet, new WWWOnPacket(OnAcceptFriend));
    }

    public bool SendRemoveFriend(long listIdx, long reqIndx)
    {
        Packet_REQ_REMOVE_FRIEND packet = new Packet_REQ_REMOVE_FRIEND();
        packet.req_list_idx = listIdx;
        packet.req_lord_idx = reqIndx;
        return _Send(NetworkDefine.urlGameServer, packet, new WWWOnPacket(OnRemoveFriend));
    }

    /// <summary>
    /// Sends a mail to each friend ID in the list with item_type fixed at 3. The list object itself
    /// is stored on the packet.
    /// </summary>
    public bool SendPointToFriend(List<long> userIDList)
    {
        Packet_SEND_MAIL packet = new Packet_SEND_MAIL();
        packet.recv_friend_list = userIDList;
        packet.item_type = 3;
        return _Send(NetworkDefine.urlGameServer, packet, new WWWOnPacket(OnSendMail));
    }

    /// <summary>
    /// Builds exactly the same packet as SendPointToFriend; only the reply handler, OnSendMailAll,
    /// differs.
    /// </summary>
    public bool SendPointToAllFriend(List<long> userIDList)
    {
        Packet_SEND_MAIL packet = new Packet_SEND_MAIL();
        packet.recv_friend_list = userIDList;
        packet.item_type = 3;
        return _Send(NetworkDefine.urlGameServer, packet, new WWWOnPacket(OnSendMailAll));
    }

    public bool SendVisitFriend(long reqIndx)
	{
        Packet_VISIT_FRIEND packet = new Packet_VISIT_FRIEND();
        packet.req_lord_idx = reqIndx;
        return _Send(NetworkDefine.urlGameServer, packet, new WWWOnPacket(OnVisitFriend));
    }

	/// <summary>
	/// Uses the same packet type as SendSetHiredSoldier but never sets crs_idx, so the field keeps
	/// its default value; replies go to OnUpdateFriendMercenary.
	/// </summary>
	public bool SendUpdateFriendMercenary()
	{		
		Packet_SET_HIRED_SOLDIER packet = new Packet_SET_HIRED_SOLDIER();
		
		return _Send(NetworkDefine.urlGameServer, packet, new WWWOnPacket(OnUpdateFriendMercenary));
	}
	#endregion

	#region 용병 관련
	/// <summary>
	/// 내가 고용한 용병덱 정보를 받아온다.
	/// </summary>	
	public bool SendGetHiredSoldier()
	{
		Packet_GET_HIRED_SOLDIER_DECK packet = new Packet_GET_HIRED_SOLDIER_DECK();
		if( _Send(NetworkDefine.urlGameServer, packet, new WWWOnPacket(OnGetHiredSoldier)) ) {
			PacketLockManager.instance.waitingServerTime = 0.0f;
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// 용병 정보를 갱신하여 서버로 보낸다.
	/// </summary>
	public bool SendSetHiredSoldier(long crs_idx)
	{
		// Registers the given creature instance as this user's hired soldier.
		Packet_SET_HIRED_SOLDIER packet = new Packet_SET_HIRED_SOLDIER();
		packet.crs_idx = crs_idx;
		return _Send(NetworkDefine.urlGameServer, packet, new WWWOnPacket(OnSetHiredSoldier));
	}

	/// <summary>
	/// (토벌목록 정보)원정 정보를 요청한다.
	/// </summary>
	/// <returns><c>true</c>, if my expedition info was sent, <c>false</c> otherwise.</returns>
	public bool Send_GetMyExpeditionInfo()
	{
		Packet_GET_MY_EXPEDITION_INFO packet = new Packet_GET_MY_EXPEDITION_INFO();
		return _Send(NetworkDefine.urlGameServer, packet, new WWWOnPacket(OnGetMyExpeditionInfo));
	}

	/// <summary>
	/// 하단 메뉴 중에서 원정 시작을 눌렀을 경우 보내는 패킷
	/// </summary>
	/// <returns><c>true</c>, if start expedition was sent, <c>false</c> otherwise.</returns>
	/// <param name="index">1: One, 2: Two, 3: Three</param>
	/// <param name="regionCode">원정할 지역코드</param>
	/// <param name="myMercenaryID">아군 용병의 ID</param> 
	/// <param name="friendIDs">친구 용병의 친구 ID</param> 
	/// <param name="friendMercenaryCode">친구 용병의 코드</param> 
	public bool SendStartExpedition(byte index, int regionCode, long myMercenaryID, long[] friendIDs, string[] friendMercenaryCode)
	{
		// The region code is sent as uppercase hex, while the slot index, own mercenary ID and the
		// two friend arrays are passed through as given.
		Packet_START_EXPEDITION packet = new Packet_START_EXPEDITION();
		packet.slot_pos = index;
		packet.region_code = regionCode.ToString("X");
		packet.my_crs_idx = myMercenaryID;
		packet.friend_idx = friendIDs;
		packet.friend_code = friendMercenaryCode;
		
		return _Send(NetworkDefine.urlGameServer, packet, new WWWOnPacket(OnStartExpedition));
	}

	/// <summary>
	/// 원정 완료 버튼을 눌렀을 때에, 
	/// 원정 중인 슬롯을 비우고, 
	/// 얻은 아이템을 지급 요청하는 패킷
	/// </summary>
	/// <returns><c>true</c>, if reward expedition was sent, <c>false</c> otherwise.</returns>
	/// <param name="expeditionID">Expedition I.</param>
	/// <param name="useCash">If set to <c>true</c> use cash.</param>
	public bool SendRewardExpedition(long expeditionID, bool useCash)
	{
		// ex_idx identifies the running expedition, and use_cash is passed through as given.
		Packet_EXPEDITION_RESULT packet = new Packet_EXPEDITION_RESULT();
		packet.ex_idx = expeditionID;
		packet.use_cash = useCash;
		
		return _Send(NetworkDefine.urlGameServer, packet, new WWWOnPacket(OnRewardExpedition));
	}
	#endregion
	
	#region 로그인 위치 변경
	/// <summary>
	/// 로그인 할 때 서버 위치를 Lobby로 선언한다.
	/// </summary>
	public bool SendSetLine(string line)
	{
		// The line string is passed through as given; replies go to OnSetLine.
		Packet_SET_LINE packet = new Packet_SET_LINE();
		packet.line = line;
		return _Send(NetworkDefine.urlGameServer, packet, new WWWOnPacket(OnSetLine));
	}		
	#endregion

	#region 메일
	/// <summary>
	/// This overload also sends the selected option code; the other overload leaves select_no
	/// unset.
	/// </summary>
	public bool SendReadMail( long mailIdx, string selectCode )
	{
		Packet_READ_MAIL packet = new Packet_READ_MAIL();
		packet.read_idx = mailIdx;
		packet.select_no = selectCode;
		return _Send( NetworkDefine.urlGameServer, packet, new WWWOnPacket( OnReadMail ) );
	}
	/// <summary>
	/// Reads a single mail without a selection; select_no keeps its default value.
	/// </summary>
	public bool SendReadMail( long mailIdx )
	{
		Packet_READ_MAIL packet = new Packet_READ_MAIL();
		packet.read_idx = mailIdx;
		return _Send( NetworkDefine.urlGameServer, packet, new WWWOnPacket( OnReadMail ) );
	}
	/// <summary>
	/// The whole list of mail IDs is stored on the packet in one request.
	/// </summary>
	public bool SendReadMailAll( List<long> mailIDList )
	{
		Packet_READ_MAIL_ALL packet = new Packet_READ_MAIL_ALL();
		packet.read_list = mailIDList;
		return _Send( NetworkDefine.urlGameServer, packet, new WWWOnPacket( OnReadMailAll ) );
	}
	#endregion

	#region 상시던젼
	/// <summary>
	/// The dungeon ID is sent as lowercase hex ("x"), unlike most table codes in this class, so 255
	/// becomes "ff"; the key is sent as a plain int.
	/// </summary>
	public bool SendCheckDungeonKey(int dungeonID, int dungeonKey)
	{
		Packet_CHECK_DUNGEON_KEY packet = new Packet_CHECK_DUNGEON_KEY();
		packet.dg_code = dungeonID.ToString("x");
		packet.dungeon_key = dungeonKey;
		return _Send(NetworkDefine.urlGameServer, packet, new WWWOnPacket(OnCheckDungeonKey));
	}
	#endregion

	#region 무한탑
	/// <summary>
	/// Same shape as SendCheckDungeonKey but for the infinity tower packet, whose key field is
	/// named dg_key; the ID is also lowercase hex.
	/// </summary>
	public bool SendCheckInfinityDungeonKey(int dungeonID, int dungeonKey)
	{
		Packet_INFINITY_CHECK_DUNGEON_KEY packet = new Packet_INFINITY_CHECK_DUNGEON_KEY();
		packet.dg_code = dungeonID.ToString("x");
		packet.dg_key = dungeonKey;
		return _Send(NetworkDefine.urlGameServer, packet, new WWWOnPacket(OnCheckInfinityDungeonKey));
	}
	#endregion

	#region 튜토리얼
    public bool SendTutorialGetClear()
	{
        Packet_GET_CLEAR_TUTORIAL packet = new Packet_GET_CLEAR_TUTORIAL();
		return _Send(NetworkDefine.urlGameServer, packet, new WWWOnPacket(OnGetClearTutorial));	
	}

	/// <summary>
	/// Reports a tutorial step as cleared. instanceID and potentialID are only used by some steps
	/// and default to 0.
	/// </summary>
	public bool SendTutorialStep( TutorialNumbering tutorialNumbering, long instanceID=0, long potentialID=0 )
	{
		Packet_CLEAR_TUTORIAL packet = new Packet_CLEAR_TUTORIAL();
		// The tutorial code is the enum's int value in decimal, not hex, for example a value of 12
		// becomes "12".
		packet.tutorial_code = ((int)tutorialNumbering).ToString();

        // Only these four steps add extra data; any other step sends just the tutorial code.
        switch (tutorialNumbering)
        {
            case TutorialNumbering.ComposeExp:
                {
                    packet.crs_idx = instanceID;
                    break;
                }
            case TutorialNumbering.Potential:
                {
                    packet.pt_crs_idx = instanceID;
                    packet.potential_idx = potentialID;
                    break;
                }
            case TutorialNumbering.Expedition:
                {
                    packet.ex_idx = instanceID;
                    break;
                }
            case TutorialNumbering.LordMateryUpgrade:
                {
                    // For the mastery step, instanceID is reused as a mastery code and sent in
                    // uppercase hex with a value of 1, for example 26 becomes "1A".
                    ReqOpenMastery master = new ReqOpenMastery(instanceID.ToString("X"), 1);

                    // open_codes may still be null on a new packet, so the list is created before
                    // the mastery entry is added.
                    if (packet.open_codes == null)
                        packet.open_codes = new List<ReqOpenMastery>();

                    packet.open_codes.Add(master);
                    break;
                }
        }

        bool isSended = _Send(NetworkDefine.urlGameServer, packet, new WWWOnPacket(OnClearTutorial));
		if( isSended )
		{
			// After a successful send the packet is also registered for resending with the same
			// callback, as SendGetMailInfoOnLogin does.
			AddPacketResend(packet.CMD, packet, new WWWOnPacket(OnClearTutorial));
		}

		return isSended;
	}
	#endregion

	#region 길잡이 퀘스트
	/// <summary>
	/// Reports progress on a guide quest: the main code, sub code and state are sent unchanged, and
	/// the waiting timer is zeroed only after a successful send.
	/// </summary>
	public bool SendGuideQuestSubClear( int quest_code, int quest_code_sub, short quest_state )
	{
		Packet_CLEAR_LOBBY_QUEST packet = new Packet_CLEAR_LOBBY_QUEST();
		packet.quest_code = quest_code;
		packet.quest_code_sub = quest_code_sub;
		packet.quest_state = quest_state;

		bool isSended = _Send(NetworkDefine.urlGameServer, packet, new WWWOnPacket(OnClearGuideQuestSub));
		if( isSended ) {
			PacketLockManager.instance.waitingServerTime = 0.0f;
		}

		return isSended;
	}
	#endregion

	#region 일일이벤트
	public bool SendDailyDataUpdate()
	{
		Packet_UPDATE_DAILY_DATA packet = new Packet_UPDATE_DAILY_DATA();
		return _Send(NetworkDefine.urlGameServer, packet, new WWWOnPacket(OnDailyDataUpdate));
	}

	public bool SendRequestMonthlyDelivery()
	{
		Packet_REQ_MONTHLY_DELIVERY packet = new Packet_REQ_MONTHLY_DELIVERY();
		return _Send(NetworkDefine.urlGameServer, packet, new WWWOnPacket(OnResponseMonthlyDelivery));
	}
	#endregion

	#region 출석부
	/// <summary>
	/// The version number is sent as attendance_time_idx; replies go to OnResponseAttendanceList.
	/// </summary>
	public bool SendRequestAttendanceList(int version)
	{
		Packet_GET_ATTENDANCE_LIST packet = new Packet_GET_ATTENDANCE_LIST();
		packet.attendance_time_idx = version;

		return _Send(NetworkDefine.urlGameServer, packet, new WWWOnPacket(OnResponseAttendanceList));
	}

	/// <summary>
	/// The short-term attendance methods below all send the same packet type with the version in
	/// system_attendance_short_update_idx; they differ only in which handler receives the reply.
	/// </summary>
	public bool SendRequestShortTermAttendanceEvent(int version)
	{
		Packet_GET_ATTENDANCE_SHORT_LIST packet = new Packet_GET_ATTENDANCE_SHORT_LIST();
		packet.system_attendance_short_update_idx = version;

		return _Send(NetworkDefine.urlGameServer, packet, new WWWOnPacket(OnResponseShortTermAttendanceList));
	}

	/// <summary>
	/// Same packet as SendRequestShortTermAttendanceEvent; only the handler for dormant-user
	/// attendance differs.
	/// </summary>
	public bool SendRequestShortTermDormantAttendanceEvent(int version)
	{
		Packet_GET_ATTENDANCE_SHORT_LIST packet = new Packet_GET_ATTENDANCE_SHORT_LIST();
		packet.system_attendance_short_update_idx = version;

		return _Send(NetworkDefine.urlGameServer, packet, new WWWOnPacket(OnResponseShortTermDormantAttendanceList));
	}

	/// <summary>
	/// The flag chooses the reply handler: true (the default) sends replies to
	/// OnResponseNewUserAttendanceList, false sends them to OnResponseReleaseNewUserAttendanceList.
	/// </summary>
	public bool SendRequstNewUserAttendance(int version, bool IsResponne = true)
	{
		Packet_GET_ATTENDANCE_SHORT_LIST packet = new Packet_GET_ATTENDANCE_SHORT_LIST();
		packet.system_attendance_short_update_idx = version;

		if (IsResponne)
		{
			return _Send(NetworkDefine.urlGameServer, packet, new WWWOnPacket(OnResponseNewUserAttendanceList));
		}
		else
		{
			return _Send(NetworkDefine.urlGameServer, packet, new WWWOnPacket(OnResponseReleaseNewUserAttendanceList));
		}
	}
	#endregion

	#region exception error log send
	/// <summary>
	/// Sends an error log to the exception server together with the device identifier from
	/// SystemInfo.deviceUniqueIdentifier. A null logString throws when its Length is read.
	/// </summary>
	public bool SendLogExceptionErrors(string logString)
	{
		Packet_LOG_EXCEPTION_ERRORS packet = new Packet_LOG_EXCEPTION_ERRORS();
		packet.uuid = SystemInfo.deviceUniqueIdentifier;
		// Caps the comment at 4096 characters: a 5000-character log keeps its first 4096
		// characters, and anything shorter is sent whole.
		packet.error_comment = logString.Length < 4096 ? logString : logString.Remove(4096);
		// The time is in UTC, but DateTime.ToString uses the current culture's format, so the text
		// can differ between devices.
		packet.occur_date = DateTime.UtcNow.ToString();

		return _Send(NetworkDefine.urlExceptionServer, packet, new WWWOnPacket(OnLogExceptionErrors));
	}
	#endregion

	#region PvP
	public bool SendGetPVPTeam()
	{
		Packet_GET_ATTACK_TEAM_PVP packet = new Packet_GET_ATTACK_TEAM_PVP();		
		return _Send(NetworkDefine.urlGameServer, packet, new WWWOnPacket(OnGetPVPTeam));		
	}

	public bool SendGetPVPDefenseTeam()
	{
		Packet_GET_DEFENSE_TEAM_PVP packet = new Packet_GET_DEFENSE_TEAM_PVP();
		if( _Send(NetworkDefine.urlGameServer, packet, new WWWOnPacket(OnGetPVPDefenseTeam)) ) {
			PacketLockManager.instance.waitingServerTime = 0.0f;
			return true;
		}
		return false;
	}

	/// <summary>
	/// The IDs are stored on the packet as the defense team, even though the parameter is named
	/// attackTeams.
	/// </summary>
	public bool SendReqRegisterPVPDefense(long[] attackTeams)
	{
		Packet_SET_DEFENSE_TEAM_PVP packet = new Packet_SET_DEFENSE_TEAM_PVP();
		packet.pvp_defense_teams = attackTeams;

		return _Send(NetworkDefine.urlGameServer, packet, new WWWOnPacket(OnSetPVPDefenseTeam));
	}

	public bool SendGetMyPVPRankingInfo()
	{
		Packet_GET_MY_RANKING_INFO_PVP packet = new Packet_GET_MY_RANKING_INFO_PVP();
		return _Send(NetworkDefine.urlGameServer, packet, new WWWOnPacket(OnGetMyPVPRankingInfo));
	}

	public bool SendUpdatePVPStaminaInfo()
	{
		Packet_UPDATE_STAMINA_TIME_PVP packet = new Packet_UPDATE_STAMINA_TIME_PVP();
		return _Send(NetworkDefine.urlGameServer, packet, new WWWOnPacket(OnUpdatePVPStaminaInfo));
	}

	/// <summary>
	/// The team's combat power is cast from float to int, which drops the fraction toward zero, for
	/// example 1234.9 becomes 1234.
	/// </summary>
	public bool SendReqRegisterPVP(long[] attackTeams, float teamCP)
	{
		Packet_REQ_REGISTER_PVP packet = new Packet_REQ_REGISTER_PVP();
		packet.pvp_attack_teams = attackTeams;
		packet.combat_force = (int)teamCP;
		return _Send(NetworkDefine.urlGameServer, packet, new WWWOnPacket(OnReqRegisterPVP));
	}

	/// <summary>
	/// The attacking team is read from PVPManager's current team at call time, not passed in by the
	/// caller.
	/// </summary>
	public bool SendReqFriendlyPVPStart(long userId)
	{
		Packet_REQ_START_FRIENDLYPVP packet = new Packet_REQ_START_FRIENDLYPVP();
		packet.opp_lord_idx = userId;
		packet.attack_team = PVPManager.instance.myPVPTeam.GetCurrentTeamInstanceIdList();

		return _Send(NetworkDefine.urlGameServer, packet, new WWWOnPacket(OnReqFriendlyMatch));
	}

	/// <summary>
	/// isResetMacthing is sent as is_matching; the current team's combat power goes along with it.
	/// </summary>
	public bool SendReqPVPMatching(bool isResetMacthing)
	{
		Packet_REQ_MATCHING_PVP packet = new Packet_REQ_MATCHING_PVP();		
		packet.is_matching = isResetMacthing;
		
		// Any exception while reading the team's combat power is caught, and -1 is sent in its
		// place so the request still goes out.
		try {
			packet.combat_force = PVPManager.instance.myPVPTeam.GetTeamCP();
		} catch {
			packet.combat_force = -1;
		}

		if( _Send(NetworkDefine.urlGameServer, packet, new WWWOnPacket(OnReqPVPMatching)) ) {
			PacketLockManager.instance.waitingServerTime = 0.0f;
			return true;
		}
		return false;
	}

	/// <summary>
	/// Requests one page of the overall ranking; the page number is passed through unchanged.
	/// </summary>
	public bool SendGetPVPWholeRanking(int rankingPageNum)
	{
		Packet_GET_WHOLE_RANKING_PVP packet = new Packet_GET_WHOLE_RANKING_PVP();
		packet.rank_page = rankingPageNum;
		if( _Send(NetworkDefine.urlGameServer, packet, new WWWOnPacket(OnGetPVPWholeRanking)) ) {
			PacketLockManager.instance.waitingServerTime = 0.0f;
			return true;
		}
		return false;
	}

	public bool SendGetPVPFriendRanking()
	{
		Packet_GET_FRIEND_RANKING_INFO_PVP packet = new Packet_GET_FRIEND_RANKING_INFO_PVP();
		if( _Send(NetworkDefine.urlGameServer, packet, new WWWOnPacket(OnGetPVPFriendRanking)) ) {
			PacketLockManager.instance.waitingServerTime = 0.0f;
			return true;
		}
		return false;
	}

	public bool SendGetPVPPastRanking(int rankingPageNum)
	{
		Packet_GET_PREVIOUS_RANKING_PVP packet = new Packet_GET_PREVIOUS_RANKING_PVP();
		packet.rank_page = rankingPageNum;

		if( _Send(NetworkDefine.urlGameServer, packet, new WWWOnPacket(OnGetPVPPastRanking)) ) {
			PacketLockManager.instance.waitingServerTime = 0.0f;
			return true;
		}
		return false;
	}

	/// <summary>
	/// Stamina is bought through the shop server: the product enum value is sent as an uppercase
	/// hex shop code with a count of 1.
	/// </summary>
	public bool SendShopChargePVPStamina()
	{
		Packet_SHOP_BUY packet = new Packet_SHOP_BUY();
        packet.shop_code = ((int)enumSHOP_PRODUCT_ID.PVP_STAMINA).ToString("X");
        packet.buy_count = 1;

        return _Send(NetworkDefine.urlShopServer, packet, new WWWOnPacket(OnShopChargePVPStamina));
	}


	public bool SendGetPVPBattleHistory()
	{
		Packet_GET_MATCHING_HISTORY_PVP packet = new Packet_GET_MATCHING_HISTORY_PVP();

		if( _Send(NetworkDefine.urlGameServer, packet, new WWWOnPacket(OnGetPVPBattleHistory)) ) {
			PacketLockManager.instance.waitingServerTime = 0.0f;
			return true;
		}
		return false;
	}

	public bool SendReqMyPVPReward()
	{
		Packet_REQ_MY_REWARD_PVP packet = new Packet_REQ_MY_REWARD_PVP();
		return _Send(NetworkDefine.urlGameServer, packet, new WWWOnPacket(OnReqMyPVPReward));
	}

	/// <summary>
	/// Starts a PvP battle against the given lord; isRevenge is sent as given, and the attack team
	/// is taken from PVPManager at call time.
	/// </summary>
	public bool SendReqPVPStart(long oppLordId, bool isRevenge)
	{
		Packet_REQ_START_PVP packet = new Packet_REQ_START_PVP();
		packet.opp_lord_idx = oppLordId;
		packet.is_revenge = isRevenge;		
		packet.attack_team = PVPManager.instance.myPVPTeam.GetCurrentTeamInstanceIdList();

		return _Send(NetworkDefine.urlGameServer, packet, new WWWOnPacket(OnReqPVPStart));
	}

	/// <summary>
	/// Only the dungeon ID (lowercase hex) and the win flag are put on this packet; nothing is
	/// saved for a fallback, unlike SendReqPVPResult.
	/// </summary>
	public bool SendReqFriendlyPVPResult(int dungeonId, int dungeonKey, bool isWin, int abusingScore, string abusingTraceLog)
	{
		Packet_REQ_RESULT_FRIENDLYPVP packet = new Packet_REQ_RESULT_FRIENDLYPVP();
		packet.dg_code = dungeonId.ToString("x");
		packet.is_win = isWin;
		
		bool isSended = _Send(NetworkDefine.urlGameServer, packet, new WWWOnPacket(OnReqFriendlyPVPResult));

		return isSended;
	}

	/// <summary>
	/// Reports a ranked PvP result. The packet is saved locally after sending so
	/// FallbackSendReqPVPResult can send it again.
	/// </summary>
	public bool SendReqPVPResult(int dungeonId, int dungeonKey, bool isWin, int abusingScore, string abusingTraceLog)
	{
		Packet_REQ_RESULT_PVP packet = new Packet_REQ_RESULT_PVP();
		packet.dg_code = dungeonId.ToString("x");
		packet.dungeon_key = dungeonKey;
		packet.is_win = isWin;		
		// On a loss, score_bonus and replay_data keep their default values.
		if (isWin)
		{
			packet.score_bonus = abusingScore;
			// The trace log is attached when the abusing score is positive or the lord user has
			// its replay flag set; otherwise replay_data starts as null.
			packet.replay_data = (abusingScore > 0 || LordUserManager.instance.lordUser.replay) ? abusingTraceLog : null;
			// If no replay was attached above, it is still attached when the trace manager marks
			// this dungeon for replay or reports any other issue than None.
			if (packet.replay_data == null && (StatChangeTraceLogManager.instance.IsDungeonToSendReplay || StatChangeTraceLogManager.instance.AnotherIsueToSendReplay != StatChangeTraceLogManager.eAnotherIssueToSendReplay.None))
			{
				packet.replay_data = abusingTraceLog;	
			}			
		}

		bool isSended = _Send(NetworkDefine.urlGameServer, packet, new WWWOnPacket(OnReqPVPResult));
		// The JSON copy is saved whether or not _Send succeeded, and it overwrites whatever was
		// stored under the same tag, including a packet saved by
		// SendReqPVPResultForCancelledRestoration.
		ES2.Save<string>(UtilFunc.JsonSerialize(packet), Global.tagSave);

		return isSended;
	}

	/// <summary>
	/// Message box callback: loads the last saved PvP result packet from ES2, turns the JSON back
	/// into a packet and sends it to OnReqPVPResult. Nothing reports whether the send succeeded.
	/// </summary>
	public void FallbackSendReqPVPResult(MessageBoxResult result)
	{
		Packet_REQ_RESULT_PVP packet = UtilFunc.JsonDeserialize<Packet_REQ_RESULT_PVP>(ES2.Load<string>(Global.tagSave));
		_Send(NetworkDefine.urlGameServer, packet, new WWWOnPacket(OnReqPVPResult));
	}

	/// <summary>
	/// Reports a cancelled PvP restoration as a loss with only the dungeon code and key filled, and
	/// stores it under the same save tag for its fallback.
	/// </summary>
	public bool SendReqPVPResultForCancelledRestoration(int dungeonId, int	dungeonKey)
	{
		Packet_REQ_RESULT_PVP packet = new Packet_REQ_RESULT_PVP();
		packet.dg_code = dungeonId.ToString("x");
		packet.dungeon_key = dungeonKey;
		packet.is_win = false;

		bool isSended = _Send(NetworkDefine.urlGameServer, packet, new WWWOnPacket(OnReqPVPResultForCancelledRestoration));
		ES2.Save<string>(UtilFunc.JsonSerialize(packet), Global.tagSave);

		return isSended;
	}

	/// <summary>
	/// Reloads the packet saved under Global.tagSave, which holds whichever result packet was saved
	/// last, and sends it to the cancelled-restoration handler.
	/// </summary>
	public void FallbackSendReqPVPResultForCancelledRestoration(MessageBoxResult result)
	{
		Packet_REQ_RESULT_PVP packet = UtilFunc.JsonDeserialize<Packet_REQ_RESULT_PVP>(ES2.Load<string>(Global.tagSave));
		
		_Send(NetworkDefine.urlGameServer, packet, new WWWOnPacket(OnReqPVPResultForCancelledRestoration));
	}

	public bool SendVisitPVPUser(long userId)
	{
		Packet_GET_VISIT_ATTACK_TEAM_PVP packet = new Packet_GET_VISIT_ATTACK_TEAM_PVP();
		packet.req_lord_idx = userId;

		return _Send(NetworkDefine.urlGameServer, packet, new WWWOnPacket(OnVisitPVPUser));
	}


	/// <summary>
	/// Message box callback: the request is sent again only when the user chose OK; any other
	/// result does nothing.
	/// </summary>
	public void ResendGetPreServerInfo(MessageBoxResult result)
	{
		if( result.resultType == eMsgType.MB_OK ) {
			SendGetPreServerInfo();
		}
	}

	public void ResendGetServerInfo(MessageBoxResult result)
    {
        if (result.resultType == eMsgType.MB_OK)
        {
            SendGetServerInfo();
        }
    }

	#endregion

	#region Shop
	/// <summary>
	/// The shop list request carries ShopManager's current shop time index and goes to the shop
	/// server; the waiting timer is zeroed only when sending succeeds.
	/// </summary>
	public bool SendShopDataList()
	{
		Packet_GET_SHOP_LIST packet = new Packet_GET_SHOP_LIST();
		packet.shop_time_idx = ShopManager.instance.shopOpenTimeIdx;

		if( _Send(NetworkDefine.urlShopServer, packet, new WWWOnPacket(OnShopListData)) ) {
			PacketLockManager.instance.waitingServerTime = 0.0f;
			return true;
		}

		return false;
	}

	/// <summary>
	/// Sends AchievementEventManager's current event time index to the shop server, and zeroes the
	/// waiting timer only on success.
	/// </summary>
	public bool SendAchieveEventScheduleData()
	{
        Packet_GET_ACHIEVENT_SCHEDULE packet = new Packet_GET_ACHIEVENT_SCHEDULE();
        packet.achieve_time_idx = AchievementEventManager.instance.event_time_idx;
        
		if (_Send(NetworkDefine.urlShopServer, packet, new WWWOnPacket(OnAchieveEventData)))
		{
			PacketLockManager.instance.waitingServerTime = 0.0f;
			return true;
		}

		return false;
	}

    /// <summary>
    /// Same pattern as SendShopChargePVPStamina, with the dungeon stamina product as the hex shop
    /// code.
    /// </summary>
    public bool SendShopRechargeStamina()
	{
		Packet_SHOP_BUY packet = new Packet_SHOP_BUY();
        packet.shop_code = ((int)enumSHOP_PRODUCT_ID.DUNGEON_STAMINA).ToString("X");
        packet.buy_count = 1;

        return _Send(NetworkDefine.urlShopServer, packet, new WWWOnPacket(OnShopRechargeStamina));
	}

    /// <summary>
    /// Purchase request whose _Send result is dropped, so callers cannot tell whether it went out.
    /// </summary>
    public void SendShopBuy(string shop_code, int buy_count, int eventNumber=-1)
    {
        Packet_SHOP_BUY packet = new Packet_SHOP_BUY();
        packet.shop_code = shop_code;
        packet.buy_count = buy_count;
        // eventNumber defaults to -1 and is sent unchanged when the caller gives no event.
        packet.event_no = eventNumber;

        _Send(NetworkDefine.urlShopServer, packet, new WWWOnPacket(OnShopBuy));
    }

    /// <summary>
    /// Contents shop purchase; the shop code and count are passed through, and like SendShopBuy the
    /// send result is not returned.
    /// </summary>
    public void SendContentsShopBuy(string shop_code, int buyCount)
    {
        Packet_SHOP_BUY_CONTENTS packet = new Packet_SHOP_BUY_CONTENTS();
        packet.shop_code = shop_code;
        packet.buy_count = buyCount;

        _Send(NetworkDefine.urlShopServer, packet, new WWWOnPacket(OnContentsShopBuy));
    }
	#endregion
}
