/// <summary>
/// 로그인 begin
/// </summary>
public class Packet_LOGIN : PacketCmd
{
	public string	site_user_id;
	public string	npa_token;
	public int		platform_type;
	/// <summary>
	/// market defaults to 1, country and language to KR.
	/// </summary>
	public short 	market = 1;
	public string	country = "KR";
	public string	language = "KR";
	public string 	os_version = string.Empty;
	/// <summary>
	/// Taken from NetworkDefine.ClientVersion when the packet is built.
	/// </summary>
	public string	version = NetworkDefine.ClientVersion;
	public string	login_code = string.Empty;
	
	/// <summary> 생성자 </summary>
	public Packet_LOGIN() { CMD = NetworkDefine.LOGIN; }
}

/// <summary>
/// [테사이 텍사스]
/// </summary>
public class Packet_GET_TKIO_INSTALL : PacketCmd
{
	/// <summary>
	/// Install report fields, all strings; sent before auth so no lord_idx is included.
	/// </summary>
	public string site_user_id;
	public string appid;
	public string _deviceid;
	public string _imei;
	public string _op;
	public string _androidid;
	public string _rydevicetype;
	public string _ryosversion;
	public string _campaignid;
	public string _resolution;
	public string _lib_version;
	public string _ip;
	public string _manufacturer;
	public string _network;
	public string _ryos;
	public string _tz;
	public string _app_version;

	/// <summary> 생성자 </summary>
	public Packet_GET_TKIO_INSTALL() { CMD = NetworkDefine.GET_TKIO_INSTALL; }
}

public class Packet_GET_BUY_PAY_START : PacketAuth
{
	/// <summary> 생성자 </summary>
	public Packet_GET_BUY_PAY_START() { CMD = NetworkDefine.GET_BUY_PAY_START; }
}

public class Packet_LOGIN_ANDROID : Packet_LOGIN
{
	/// <summary>
	/// Android login adds this cookie and replaces the CMD set by Packet_LOGIN, since this
	/// constructor runs after the base one.
	/// </summary>
	public string	xign_cookie;
	//---------------------------------------------------------------------------------
	/// <summary> 생성자 </summary>
	public Packet_LOGIN_ANDROID() { CMD = NetworkDefine.LOGIN_ANDROID; }
}

/// <summary>
/// 로그아웃 요청
/// </summary>
public class Packet_LOGOUT : PacketAuth
{
 	/// <summary> 생성자 </summary>
	public Packet_LOGOUT() { CMD = NetworkDefine.LOGOUT; }
}
///////////////////////////////////////////////////////////////////////////////////////

public class Packet_GET_MY_INFO : PacketAuth
{
	/// <summary> 생성자 </summary>
	public Packet_GET_MY_INFO() 	{ CMD = NetworkDefine.GET_MY_INFO; }
}

public class Packet_GET_MY_MASTERY_INFO : PacketAuth
{
	/// <summary>
	/// -1 is the default when no mastery index is given.
	/// </summary>
	public long	mastery_idx = -1;
	
	/// <summary> 생성자 </summary>
	public Packet_GET_MY_MASTERY_INFO() { CMD = NetworkDefine.GET_MY_MASTERY_INFO; }
}

public class Packet_GET_MY_CREATURE_INFO : PacketAuth
{
	/// <summary>
	/// Indexes of the creatures to fetch.
	/// </summary>
	public System.Collections.Generic.List <long> crs_idx_list;
	
	/// <summary> 생성자 </summary>
	public Packet_GET_MY_CREATURE_INFO() { CMD = NetworkDefine.GET_MY_CREATURE_INFO; }
}

public class Packet_OPEN_MASTERY : PacketAuth
{
	public System.Collections.Generic.List <ReqOpenMastery> open_codes;
	
	/// <summary> 생성자 </summary>
	public Packet_OPEN_MASTERY() { CMD = NetworkDefine.OPEN_MASTERY; }
}

public class Packet_RESET_MASTERY : PacketAuth
{
	/// <summary>
	/// -1 is the default when no reset index is given.
	/// </summary>
	public long	reset_idx = -1;
	
	/// <summary> 생성자 </summary>
	public Packet_RESET_MASTERY() { CMD = NetworkDefine.RESET_MASTERY; }
}

/// <summary>
/// 크리쳐 각성
/// </summary>
public class Packet_GRADEUP_CREATURE : PacketAuth
{
	/// <summary>
	/// origin_idx is the creature being changed and potential_idx the other index used.
	/// </summary>
	public long	origin_idx;
	public long	potential_idx;
	
	/// <summary> 생성자 </summary>
	public Packet_GRADEUP_CREATURE()	{ CMD = NetworkDefine.GRADEUP_CREATURE; }
}

public class Packet_GRADEUP_MULTI_CREATURE : PacketAuth
{
	public long	origin_idx;
	public long	potential_idx;
	
	/// <summary> 생성자 </summary>
	public Packet_GRADEUP_MULTI_CREATURE()	{ CMD = NetworkDefine.GRADEUP_MULTI_CREATURE; }
}


/// <summary>
/// 크리쳐 공명  
/// </summary>
public class Packet_UNLOCK_POTENTIAL : PacketAuth
{
	public long origin_idx;
	public long potential_idx;
	
	/// <summary> 생성자 </summary>
	public Packet_UNLOCK_POTENTIAL()	{ CMD = NetworkDefine.UNLOCK_POTENTIAL; }
}

/// <summary>
/// 크리쳐 공명 슬롯 추가 
/// </summary>
public class Packet_UPGRADE_POTENTIAL_SLOT : PacketAuth
{
	public long origin_idx;
	public long potential_idx;
	
	/// <summary> 생성자 </summary>
	public Packet_UPGRADE_POTENTIAL_SLOT()	{ CMD = NetworkDefine.UPGRADE_POTENTIAL_SLOT; }
}

/// <summary>
/// 크리쳐 경험치 섞기
/// </summary>
public class Packet_SUMEXP_CREATURE : PacketAuth
{
	public long			origin_idx;
	public System.Collections.Generic.List <long> stuff_idx_list;
	
	/// <summary> 생성자 </summary>
	public Packet_SUMEXP_CREATURE()	{ CMD = NetworkDefine.SUMEXP_CREATURE; }
}

/// <summary>
/// 출전 설정
/// </summary>
public class Packet_SET_ATTACK_TEAM : PacketAuth
{
	public short active_slot;
	/// <summary>
	/// Team slots hold creature indexes; active_slot picks one.
	/// </summary>
	public long[] attack_teams;
	
	/// <summary> 생성자 </summary>
	public Packet_SET_ATTACK_TEAM()	{ CMD = NetworkDefine.SET_ATTACK_TEAM; }
}

/// <summary>
/// 전투 팀 조회
/// </summary>
public class Packet_GET_ATTACK_TEAM : PacketAuth
{
	/// <summary> 생성자 </summary>
	public Packet_GET_ATTACK_TEAM() 	{ CMD = NetworkDefine.GET_ATTACK_TEAM; }
}

/// <summary>
/// 전투 팀 이름 넣기
/// </summary>
public class Packet_SET_ATTACK_TEAM_NAME : PacketAuth
{
	public short	team_pos;
	public string	team_name;
	
	/// <summary> 생성자 </summary>
	public Packet_SET_ATTACK_TEAM_NAME()	{ CMD = NetworkDefine.SET_ATTACK_TEAM_NAME; }
}

/// <summary>
/// 세컨 스토리 결과.
/// </summary>
public class Packet_SUBSENARIO_RESULT : PacketAuth
{
	public bool 	is_win;
	public int		ss_key;
	public int	 	active_slot;
	public int		ss_code;
	
	/// <summary> 생성자 </summary>
	public Packet_SUBSENARIO_RESULT()	{ CMD = NetworkDefine.SUBSENARIO_RESULT; }
}

/// <summary>
/// 겜 결과 멀티
/// </summary>
public class Packet_GAME_RESULT : Packet_GAME_RESULT_BASE
{
	public bool		is_win;
	public bool		is_clear_sub;
	public int 		score_bonus;
	/// <summary>
	/// Replay text sent with the win flag and score bonus.
	/// </summary>
	public string	replay_data;

	/// <summary> 생성자 </summary>
	public Packet_GAME_RESULT()	{ CMD = NetworkDefine.GAME_RESULT; }
}


/// <summary>
/// 스테미너 시간 갱신 요청.
/// </summary>
public class Packet_UPDATE_STAMINA_TIME : PacketAuth
{
	/// <summary> 생성자 </summary>
	public Packet_UPDATE_STAMINA_TIME()	{ CMD = NetworkDefine.UPDATE_STAMINA_TIME; }
}


public class Packet_GET_CREATURE_BOOK : PacketAuth
{
	/// <summary> 생성자 </summary>
	public Packet_GET_CREATURE_BOOK() { CMD = NetworkDefine.GET_CREATURE_BOOK; }
}

/// <summary>
/// Defines the get dungeon structure packet type
/// </summary>
public class Packet_START_GAME : PacketAuth
{
	public bool		req_recommend_friend;
	public string	dg_code;

	/// <summary> 생성자 </summary>
	public Packet_START_GAME() 	{ CMD = NetworkDefine.START_GAME; }
}

/// <summary>
/// Defines the get dungeon structure packet type
/// </summary>
public class Packet_START_GAME_2ND : PacketAuth
{
	/// <summary>
	/// Support friend, dungeon key and team for the second start step; buff_event_no lists event
	/// command numbers.
	/// </summary>
	public long 					friend_idx;			//지원친구 인덱스 
	public string 					dg_code;				//던전 코드 
	public int						dg_key;			// 던전 키 
	public int 						combat_force;
	public System.Collections.Generic.List <int> 	buff_event_no;	// 버프 이벤트 명령 번호 리스트 
	public System.Collections.Generic.List <long> 	attack_team;

	/// <summary> 생성자 </summary>
	public Packet_START_GAME_2ND() 	{ CMD = NetworkDefine.START_GAME_2ND; }
}

/// <summary>
/// 소탕 공통
/// </summary>
public abstract class Packet_SWEEP : Packet_GAME_RESULT_BASE
{
	/// <summary>
	/// Shared sweep fields; sweep_count is how many runs to sweep.
	/// </summary>
	public string	dg_code;
	public int		active_slot;
	public long[]	attack_team;
	public int		sweep_count;

	/// <summary> 생성자 </summary>
	protected Packet_SWEEP() { }
}

/// <summary>
/// 던전 소탕
/// </summary>
public class Packet_DUNGEON_SWEEP : Packet_SWEEP
{
	/// <summary> 생성자 </summary>
	public Packet_DUNGEON_SWEEP() { CMD = NetworkDefine.DUNGEON_SWEEP; }
}

//////////////////////// 차원 소환 ////////////////////////
/// <summary>
/// 크리쳐 각성 상태 확인
/// </summary>
public class Packet_CREATURE_TRANSCEND : PacketAuth
{
	public long	crs_idx;
	
	/// <summary> 생성자 </summary>
	public Packet_CREATURE_TRANSCEND() { CMD = NetworkDefine.CREATURE_TRANSCEND; }
}

/// <summary>
/// Second Story 읽음 처리
/// </summary>
public class Packet_READ_SUB_STORY : PacketAuth
{
	public int	ss_code;
	//---------------------------------------------
	/// <summary> 생성자 </summary>
	public Packet_READ_SUB_STORY() { CMD = NetworkDefine.READ_SUB_STORY; }
}

/// <summary>
/// Second Story 보상 받음 처리
/// </summary>
public class Packet_RECV_REWARD_SUB_STORY : PacketAuth
{
	public int	ss_code;
	//---------------------------------------------
	/// <summary> 생성자 </summary>
	public Packet_RECV_REWARD_SUB_STORY() { CMD = NetworkDefine.RECV_REWARD_SUB_STORY; }
}

/// <summary>
/// 갱신 용건전던 리스트 요청.
/// </summary>
public class Packet_GET_CLEAR_STAGE : PacketAuth
{
	/// <summary> 생성자 </summary>
	public Packet_GET_CLEAR_STAGE()	{ CMD = NetworkDefine.GET_CLEAR_STAGE; }
}

public class Packet_GET_MY_EQUIPMENT_INFO : PacketAuth
{
	public System.Collections.Generic.List <long> equip_idx_list;
	
	/// <summary> 생성자 </summary>
	public Packet_GET_MY_EQUIPMENT_INFO() { CMD = NetworkDefine.GET_MY_EQUIPMENT_INFO; }
}

/// <summary>
/// 장비 강화
/// </summary>
public class Packet_GRADEUP_EQUIPMENT : PacketAuth
{
	public long		base_idx;
	public long		stuff_idx; 
	public bool 	use_event_coin;
	
	/// <summary> 생성자 </summary>
	public Packet_GRADEUP_EQUIPMENT() { CMD = NetworkDefine.GRADEUP_EQUIPMENT; }
}

/// <summary>
/// 장비 강화증폭
/// </summary>
public class Packet_TRANSCEND_EQUIPMENT : PacketAuth
{
	public long		base_idx;
	public byte 	material_type;
	public long 	stuff_idx;
	public string	item_code;
	
	/// <summary> 생성자 </summary>
	public Packet_TRANSCEND_EQUIPMENT() { CMD = NetworkDefine.TRANSCEND_EQUIPMENT; }
}

/// <summary>
/// 장비 특전 해제
/// </summary>
public class Packet_SMELT_EQUIPMENT : PacketAuth
{
	public long	base_idx;
	
	/// <summary> 생성자 </summary>
	public Packet_SMELT_EQUIPMENT() { CMD = NetworkDefine.SMELT_EQUIPMENT; }
}

public class Packet_EQUIPMENT_OPTION_CHANGE : PacketAuth
{
	public long		base_idx;
	public System.Collections.Generic.List <short> lock_list;
	
	/// <summary> 생성자 </summary>
	public Packet_EQUIPMENT_OPTION_CHANGE() { CMD = NetworkDefine.EQUIPMENT_OPTION_CHANGE; }
}

/// <summary>
/// 장비 장착
/// </summary>
public class Packet_SET_EQUIPMENT : PacketAuth
{
	public long		crs_idx;
	public long		equip_idx;
	public bool		use_jewelry;
	public string	shop_code;
	
	/// <summary> 생성자 </summary>
	public Packet_SET_EQUIPMENT() { CMD = NetworkDefine.SET_EQUIPMENT; }
}

/// <summary>
/// 장비 리스트 장착
/// </summary>
public class Packet_SET_EQUIPMENT_LIST : PacketAuth
{
    public long 							crs_idx;
    public System.Collections.Generic.List <long>				equip_idx_list;
    public bool								use_jewelry;
    public string							shop_code;

	/// <summary> 생성자 </summary>
	public Packet_SET_EQUIPMENT_LIST() { CMD = NetworkDefine.SET_EQUIPMENT_LIST; }
}

/// <summary>
/// 장비 일괄 해제
/// </summary>
public class Packet_EQUIPMENT_UNDRESS : PacketAuth
{
	public long		crs_idx;
	public long[] 	grade_list;
	public string	shop_code;
	
	/// <summary> 생성자 </summary>
	public Packet_EQUIPMENT_UNDRESS() { CMD = NetworkDefine.EQUIPMENT_UNDRESS; }
}

/// <summary>
/// 장비 장착 스왑
/// </summary>
public class Packet_EQUIPMENT_SWAP : PacketAuth
{
	public long		crs_idx_01;
	public long		crs_idx_02;
	public long[] 	grade_list;
	public string	shop_code;
	
	/// <summary> 생성자 </summary>
	public Packet_EQUIPMENT_SWAP() { CMD = NetworkDefine.EQUIPMENT_SWAP; }
}

/// <summary>
/// 장비 자동강화
/// </summary>
public class Packet_EQUIPMENT_AUTO_GRADEUP : PacketAuth
{
	public long		base_idx;
	public int		set_enchant_cnt;
	
	/// <summary> 생성자 </summary>
	public Packet_EQUIPMENT_AUTO_GRADEUP()	
	{ 
		CMD = NetworkDefine.EQUIPMENT_AUTO_GRADEUP; 
		
		// Default target enchant count of 9 unless changed before sending.
		set_enchant_cnt = 9;
	}
}

/// <summary>
/// 장비 변환
/// </summary>
public class Packet_EQUIPMENT_TRANSFORM : PacketAuth
{
	public long		equip_idx;
	public byte		equip_transform_id;
	public string	use_item_code; 
	
	/// <summary> 생성자 </summary>
	public Packet_EQUIPMENT_TRANSFORM() { CMD = NetworkDefine.EQUIPMENT_TRANSFORM; }
}

/// <summary>
/// 장비 분해
/// </summary>
public class Packet_EQUIPMENT_COMPOSE : PacketAuth
{ 
	public System.Collections.Generic.List <long> equip_list;
	
	/// <summary> 생성자 </summary>
	public Packet_EQUIPMENT_COMPOSE() { CMD = NetworkDefine.EQUIPMENT_COMPOSE; }
}

/// <summary>
/// 룬 일괄 해제
/// </summary>
public class Packet_RUNE_UNDRESS : PacketAuth
{
	public long		crs_idx;
	public int[] slot_list;
	public string	shop_code;

	/// <summary> 생성자 </summary>
	public Packet_RUNE_UNDRESS() { CMD = NetworkDefine.RUNE_UNDRESS; }
}

/// <summary>
/// 룬 장착 스왑
/// </summary>
public class Packet_RUNE_SWAP : PacketAuth
{
	public long		crs_idx_01;
	public long		crs_idx_02;
	public int[] 	slot_list;
	public string	shop_code;
	
	/// <summary> 생성자 </summary>
	public Packet_RUNE_SWAP() { CMD = NetworkDefine.RUNE_SWAP; }
}

/// <summary>
/// 룬 자동 각인
/// </summary>
public class Packet_RUNE_AUTO_ENCHANT : PacketAuth
{
	public long		base_idx;
	public int		set_enchant_cnt;
	
	/// <summary> 생성자 </summary>
	public Packet_RUNE_AUTO_ENCHANT()	
	{ 
		CMD = NetworkDefine.RUNE_AUTO_ENCHANT; 
		
		// Default target enchant count of 12 unless changed before sending.
		set_enchant_cnt = 12;
	}
}

/// <summary>
/// 장비 차원 이동
/// </summary>
public class Packet_EQUIPMENT_DIVERT : PacketAuth
{
	public long		base_idx;
	public string	divert_equip_code;
	public string	use_item_code;
	
	/// <summary> 생성자 </summary>
	public Packet_EQUIPMENT_DIVERT()	{ CMD = NetworkDefine.EQUIPMENT_DIVERT; }
}

/// <summary>
/// 닉넴 중복 체크
/// </summary>
public class Packet_CHECK_NICK_NAME : PacketCmd
{
	public string nick_name = string.Empty;
	
	/// <summary> 생성자 </summary>
	public Packet_CHECK_NICK_NAME()	{ CMD = NetworkDefine.CHECK_NICK_NAME; }
}

/// <summary>
/// 크리쳐 환생
/// </summary>
public class Packet_REBIRTH_CREATURE : PacketAuth
{
	public long	crs_idx;
	
	/// <summary> 생성자 </summary>
	public Packet_REBIRTH_CREATURE()	{ CMD = NetworkDefine.REBIRTH_CREATURE; }
}
/// <summary>
/// 크리쳐 환생 아이템 사용 
/// </summary>
public class Packet_REBIRTH_CREATURE_USE_ITEM : PacketAuth
{
	public long crs_idx;
	public long item_idx; 
	/// <summary> 생성자 </summary>
	public Packet_REBIRTH_CREATURE_USE_ITEM()	{ CMD = NetworkDefine.REBIRTH_CREATURE_USE_ITEM; }
}

/// <summary>
/// 크리쳐 배운다.
/// </summary>
public class Packet_TAKE_CREATURE : PacketAuth
{
	public string crs_code;
	
	/// <summary> 생성자 </summary>
	public Packet_TAKE_CREATURE()	{ CMD = NetworkDefine.TAKE_CREATURE; }
}

public class Packet_GET_MY_MONSTER_INFO : PacketAuth
{
	/// <summary> 생성자 </summary>
	public Packet_GET_MY_MONSTER_INFO() { CMD = NetworkDefine.GET_MY_MONSTER_INFO; }
}

public class Packet_GET_MY_ITEM_INFO : PacketAuth
{
	/// <summary> 생성자 </summary>
	public Packet_GET_MY_ITEM_INFO() { CMD = NetworkDefine.GET_MY_ITEM_INFO; }
}

public class Packet_GET_MY_COSTUME_INFO : PacketAuth
{
	/// <summary> 생성자 </summary>
	public Packet_GET_MY_COSTUME_INFO() { CMD = NetworkDefine.GET_MY_COSTUME_INFO; }
}

public class Packet_GET_MY_SOULGEAR_INFO : PacketAuth
{
	/// <summary> 생성자 </summary>
	public Packet_GET_MY_SOULGEAR_INFO() { CMD = NetworkDefine.GET_MY_SOULGEAR_INFO; }
}
/// <summary>
/// 등급 개조 결과 되돌리기 
/// </summary>
public class Packet_ROLLBACK_GRADEUP_CREATURE : PacketAuth
{
	public long crs_idx;
	public long rollback_idx;

	/// <summary> 생성자 </summary>
	public Packet_ROLLBACK_GRADEUP_CREATURE() { CMD = NetworkDefine.ROLLBACK_GRADEUP_CREATURE; }
}
/// <summary>
/// 등급 개조 결과 선택하기 
/// </summary>
public class Packet_SELECT_GRADEUP_CREATURE : PacketAuth
{
	public long crs_idx;
	public long potential_idx;

	/// <summary> 생성자 </summary>
	public Packet_SELECT_GRADEUP_CREATURE() { CMD = NetworkDefine.SELLECT_GRADEUP_CREATURE; }
}

public class Packet_GET_GRADEUP_MULTI_CREATURE : PacketAuth
{
	/// <summary> 생성자 </summary>
	public Packet_GET_GRADEUP_MULTI_CREATURE() { CMD = NetworkDefine.GET_GRADEUP_MULTI_CREATURE; }
}

/// <summary>
/// 멀티개조 결과 멀티 선택하기 
/// </summary>
public class Packet_SELECT_GRADEUP_MULTI_CREATURE : PacketAuth
{
	public long crs_idx;
	public long potential_idx;
	public long potential_multi_idx;
	public int selected_num;
	

	/// <summary> 생성자 </summary>
	public Packet_SELECT_GRADEUP_MULTI_CREATURE() { CMD = NetworkDefine.SELLECT_GRADEUP_MULTI_CREATURE; }
}

#region CHEAT
public class CheatMail
{
	public MailWho m_who = MailWho.Cheat;
	public MailSendType m_type = MailSendType.Cheat;
	public MailKind m_kind;
	/// <summary>
	/// 604800 seconds is 7 days (7 × 24 × 3600).
	/// </summary>
	public long add_second = 604800;
	public string m_value;
	public int item_type;

	public string value_01;
	public string value_02;
	public string value_03;
	public string value_04;
	public string value_05;
	public string ForString;
	public int count;
}
#endregion

public class Packet_GET_MY_READ_SUB_STORY_INFO : PacketAuth
{
	/// <summary> 생성자 </summary>
	public Packet_GET_MY_READ_SUB_STORY_INFO() { CMD = NetworkDefine.GET_MY_READ_SUB_STORY_INFO; }
}

/// <summary>
/// 이벤트 정보 조회.
/// </summary>
public class Packet_GET_EVENT_TABLE : PacketAuth
{
	/// <summary> 생성자 </summary>
	public Packet_GET_EVENT_TABLE()	{ CMD = NetworkDefine.GET_EVENT_TABLE; }
}

/// <summary>
/// 친구 리스트 요청.
/// </summary>
public class Packet_GET_FRIEND_LIST : PacketAuth
{
	/// <summary> 생성자 </summary>
	public Packet_GET_FRIEND_LIST() { CMD = NetworkDefine.GET_FRIEND_LIST; }
}

/// <summary>
/// 친구 요청 리스트 요청.
/// </summary>
public class Packet_GET_FRIEND_REQ_LIST : PacketAuth
{
	/// <summary> 생성자 </summary>
	public Packet_GET_FRIEND_REQ_LIST() { CMD = NetworkDefine.GET_FRIEND_REQ_LIST; }
}
/// <summary>
/// 쪽지 정보 조회.
/// </summary>
public class Packet_GET_MAIL_INFO : PacketAuth
{
	/// <summary> 생성자 </summary>
	public Packet_GET_MAIL_INFO() { CMD = NetworkDefine.GET_MAIL_INFO; }
}

/// <summary>
/// 쪽지 리스트 요청.
/// </summary>
public class Packet_GET_MAIL_LIST : PacketAuth
{
	public MailKind m_kind;
	/// <summary>
	/// -1 is the default for mail_idx; count_of_list asks for 20 entries per page.
	/// </summary>
	public long mail_idx = -1;
	public int count_of_list = 20;
	
	/// <summary> 생성자 </summary>
	public Packet_GET_MAIL_LIST()	{ CMD = NetworkDefine.GET_MAIL_LIST; }
}

/// <summary>
/// 친구 검색.
/// </summary>
public class Packet_REQ_SEARCH_FRIEND : PacketAuth
{
	public string look_for_nick;
	
	/// <summary> 생성자 </summary>
	public Packet_REQ_SEARCH_FRIEND()	{ CMD = NetworkDefine.REQ_SEARCH_FRIEND; }
}
/// <summary>
/// 친구 요청.
/// </summary>
public class Packet_REQ_ADD_FRIEND : PacketAuth
{
	public long req_lord_idx;
	
	/// <summary> 생성자 </summary>
	public Packet_REQ_ADD_FRIEND() { CMD = NetworkDefine.REQ_ADD_FRIEND; }
}
/// <summary>
/// 친구 수락.
/// </summary>
public class Packet_ACCEPT_FRIEND : PacketAuth
{
	public long	list_idx;
	public long	friend_idx;
	/// <summary>
	/// accept picks accept or refuse for the given request.
	/// </summary>
	public bool	accept;
	
	/// <summary> 생성자 </summary>
	public Packet_ACCEPT_FRIEND() { CMD = NetworkDefine.ACCEPT_FRIEND; }
}
/// <summary>
/// 쪽지 읽기.
/// </summary>
public class Packet_READ_MAIL : PacketAuth
{
	public long		read_idx;
	public string	select_no;
	
	/// <summary> 생성자 </summary>
	public Packet_READ_MAIL() { CMD = NetworkDefine.READ_MAIL; }
}
/// <summary>
/// 쪽지 모두 읽기.
/// </summary>
public class Packet_READ_MAIL_ALL : PacketAuth
{
	public System.Collections.Generic.List <long> read_list; 

	/// <summary> 생성자 </summary>
	public Packet_READ_MAIL_ALL() { CMD = NetworkDefine.READ_MAIL_ALL; }
}

/// <summary>
/// 친구 취소.
/// </summary>
public class Packet_REQ_REMOVE_FRIEND : PacketAuth
{
	public long	req_list_idx;
	public long	req_lord_idx;
	
	/// <summary> 생성자 </summary>
	public Packet_REQ_REMOVE_FRIEND() { CMD = NetworkDefine.REQ_REMOVE_FRIEND; }
}
/// <summary>
/// 쪽지 보내기.
/// </summary>
public class Packet_SEND_MAIL : PacketAuth
{
	public int item_type;
	public System.Collections.Generic.List <long> recv_friend_list;
	
	/// <summary> 생성자 </summary>
	public Packet_SEND_MAIL()	{ CMD = NetworkDefine.SEND_MAIL; }
}

/// <summary>
/// 친구 방문.
/// </summary>
public class Packet_VISIT_FRIEND : PacketAuth
{
	public long	req_lord_idx;
	
	/// <summary> 생성자 </summary>
	public Packet_VISIT_FRIEND() { CMD = NetworkDefine.VISIT_FRIEND; }
}

/// <summary>
/// 친구 용병 정보 요청.
/// </summary>
public class Packet_UPDATE_FRIEND_MERCENARY : PacketAuth
{
	/// <summary> 생성자 </summary>
	public Packet_UPDATE_FRIEND_MERCENARY() { CMD = NetworkDefine.UPDATE_FRIEND_MERCENARY; }
}

/// <summary>
/// 출전 친구 예약.
/// </summary>
public class Packet_SET_HIRED_SOLDIER : PacketAuth
{
	public long	crs_idx;
	
	/// <summary> 생성자 </summary>
	public Packet_SET_HIRED_SOLDIER() { CMD = NetworkDefine.SET_HIRED_SOLDIER; }
}

/// <summary>
/// 고용된 사람의 크리쳐 가져오기.
/// </summary>
public class Packet_GET_HIRED_SOLDIER_DECK : PacketAuth
{
	/// <summary> 생성자 </summary>
	public Packet_GET_HIRED_SOLDIER_DECK() { CMD = NetworkDefine.GET_HIRED_SOLDIER_DECK; }
}

/// <summary>
/// 원정 정보 가져오기.
/// </summary>
public class Packet_GET_MY_EXPEDITION_INFO : PacketAuth
{
	/// <summary> 생성자 </summary>
	public Packet_GET_MY_EXPEDITION_INFO() { CMD = NetworkDefine.GET_MY_EXPEDITION_INFO; }
}

/// <summary>
/// 원정 보내기
/// </summary>
public class Packet_START_EXPEDITION : PacketAuth
{
	public byte		slot_pos;
	public string	region_code;
	public long		my_crs_idx;
	public long[] 	friend_idx;
	public string[] friend_code;
	
	/// <summary> 생성자 </summary>
	public Packet_START_EXPEDITION() { CMD = NetworkDefine.START_EXPEDITION; }
}

/// <summary>
/// 플레이어 원정대 슬롯 키 받기.
/// </summary>
public class Packet_EXPEDITION_RESULT : PacketAuth
{
	public long	ex_idx;
	public bool	use_cash;
	
	/// <summary> 생성자 </summary>
	public Packet_EXPEDITION_RESULT() { CMD = NetworkDefine.EXPEDITION_RESULT; }
}

/// <summary>
/// 파르티아 용던 켜기.
/// </summary>
public class Packet_SET_LINE : PacketAuth
{
	public string line;
	
	/// <summary> 생성자 </summary>
	public Packet_SET_LINE() { CMD = NetworkDefine.SET_LINE; }
}
/// <summary>
/// 던전 키 체크.
/// </summary>
public class Packet_CHECK_DUNGEON_KEY : PacketAuth
{
	public string dg_code;
	public int dungeon_key;

	/// <summary> 생성자 </summary>
	public Packet_CHECK_DUNGEON_KEY() { CMD = NetworkDefine.CHECK_DUNGEON_KEY; }
}
/// <summary>
/// 데일리 데이터 갱신 확인(초기 로드).
/// </summary>
public class Packet_UPDATE_DAILY_DATA : PacketAuth
{
	/// <summary> 생성자 </summary>
	public Packet_UPDATE_DAILY_DATA() { CMD = NetworkDefine.UPDATE_DAILY_DATA; }
}

/// <summary>
/// 튜토리얼 클리어 
/// </summary>
public class Packet_CLEAR_TUTORIAL : PacketAuth
{
	public string 	tutorial_code;
	public long 	crs_idx;
	public long 	pt_crs_idx;
	public long 	potential_idx;
	public long 	base_idx;
	public long 	ex_idx;

	/// <summary>
	/// Starts as an empty list, so it is never null when sent unchanged.
	/// </summary>
	public System.Collections.Generic.List <ReqOpenMastery> open_codes = new System.Collections.Generic.List <ReqOpenMastery>();

	/// <summary> 생성자 </summary>
	public Packet_CLEAR_TUTORIAL() { CMD = NetworkDefine.CLEAR_TUTORIAL; }
}
/// <summary>
/// 튜토리얼 보상 받음 처리 
/// </summary>
public class Packet_GET_CLEAR_TUTORIAL : PacketAuth
{
	/// <summary> 생성자 </summary>
	public Packet_GET_CLEAR_TUTORIAL() { CMD = NetworkDefine.GET_CLEAR_TUTORIAL; }
}

/// <summary>
/// 보상 받음 처리 
/// </summary>
public class Packet_CLEAR_LOBBY_QUEST : PacketAuth
{
	public int	 	quest_code;
	public int	 	quest_code_sub;
	public short	quest_state;

	/// <summary> 생성자 </summary>
	public Packet_CLEAR_LOBBY_QUEST() { CMD = NetworkDefine.CLEAR_LOBBY_QUEST; }
}
/// <summary>
/// 보상 받음 처리 
/// </summary>
public class Packet_GET_CLEAR_LOBBY_QUEST : PacketAuth
{
	/// <summary> 생성자 </summary>
	public Packet_GET_CLEAR_LOBBY_QUEST() { CMD = NetworkDefine.GET_CLEAR_LOBBY_QUEST; }
}

/// <summary>
/// 서버에 예외 발생 오류 보고
/// </summary>
public class Packet_LOG_EXCEPTION_ERRORS : PacketAuth
{
	public string uuid   ; 		
	public string error_comment  ; 
	public string occur_date  ;  

	/// <summary> 생성자 </summary>
	public Packet_LOG_EXCEPTION_ERRORS() { CMD = NetworkDefine.LOG_EXCEPTION_ERRORS; }
}


/// <summary>
/// 대전 공격 팀 조회.
/// </summary>
public class Packet_GET_ATTACK_TEAM_PVP : PacketAuth
{
	/// <summary> 생성자 </summary>
	public Packet_GET_ATTACK_TEAM_PVP() { CMD = NetworkDefine.GET_ATTACK_TEAM_PVP; }
}


public class Packet_REQ_REGISTER_PVP : PacketAuth
{
	public long[]	pvp_attack_teams;
	public int 		combat_force;
	/// <summary> 생성자 </summary>
	public Packet_REQ_REGISTER_PVP() { CMD = NetworkDefine.REQ_REGISTER_PVP; }
}
public class Packet_SET_DEFENSE_TEAM_PVP : PacketAuth
{
	public long[]	pvp_defense_teams;
	/// <summary> 생성자 </summary>
	public Packet_SET_DEFENSE_TEAM_PVP() { CMD = NetworkDefine.SET_DEFENSE_TEAM_PVP; }
}
public class Packet_GET_DEFENSE_TEAM_PVP : PacketAuth
{
	/// <summary> 생성자 </summary>
	public Packet_GET_DEFENSE_TEAM_PVP() { CMD = NetworkDefine.GET_DEFENSE_TEAM_PVP; }
}
public class Packet_REQ_MATCHING_PVP : PacketAuth
{
	public string	dg_code;
	/// <summary>
	/// Revenge target; used with is_matching to choose the kind of match.
	/// </summary>
	public long		revenge_lord_idx;
	public bool		is_matching;
	public int		combat_force;

	/// <summary> 생성자 </summary>
	public Packet_REQ_MATCHING_PVP() { CMD = NetworkDefine.REQ_MATCHING_PVP; }
}

public class Packet_REQ_START_PVP : PacketAuth
{
    public string dg_code;
    public bool is_revenge;
    public long opp_lord_idx;
    public System.Collections.Generic.List <long> attack_team;

	/// <summary> 생성자 </summary>
	public Packet_REQ_START_PVP() { CMD = NetworkDefine.REQ_START_PVP; }
}

public class Packet_REQ_START_FRIENDLYPVP : PacketAuth
{
    public long opp_lord_idx;
    public System.Collections.Generic.List <long> attack_team;

	/// <summary> 생성자 </summary>
	public Packet_REQ_START_FRIENDLYPVP() { CMD = NetworkDefine.REQ_START_FRIENDLYPVP; }
}
public class Packet_REQ_RESULT_FRIENDLYPVP : PacketAuth
{
	public string	dg_code;
	public bool		is_win;

	/// <summary> 생성자 </summary>
	public Packet_REQ_RESULT_FRIENDLYPVP() { CMD = NetworkDefine.REQ_RESULT_FRIENDLYPVP; }
}
/// <summary>
/// 종합 대전 통합 랭킹 요청
/// </summary>
public class Packet_GET_WHOLE_RANKING_PVP : PacketAuth
{
	/// <summary>
	/// Page number of the ranking to fetch.
	/// </summary>
	public int rank_page;	// 페이지

	/// <summary> 생성자 </summary>
	public Packet_GET_WHOLE_RANKING_PVP() { CMD = NetworkDefine.GET_WHOLE_RANKING_PVP; }
}
/// <summary>
/// 종합 대전 통합 이전 기간 랭킹 요청
/// </summary>
public class Packet_GET_PREVIOUS_RANKING_PVP : PacketAuth
{
	public int rank_page;	// 페이지

	/// <summary> 생성자 </summary>
	public Packet_GET_PREVIOUS_RANKING_PVP() { CMD = NetworkDefine.GET_PREVIOUS_RANKING_PVP; }
}

/// <summary>
/// 종합 대전 내 랭킹 정보 요청
/// </summary>
public class Packet_GET_MY_RANKING_INFO_PVP : PacketAuth
{
	/// <summary> 생성자 </summary>
	public Packet_GET_MY_RANKING_INFO_PVP() { CMD = NetworkDefine.GET_MY_RANKING_INFO_PVP; }
}
