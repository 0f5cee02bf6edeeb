/// <summary>
/// Account creation uses PacketCmd, so it carries no lord_idx or access_code.
/// </summary>
public class Packet_CREATE_ACCOUNT : PacketCmd
{
	public string	nick_name;
	public string	site_user_id;
	public string	kakao_id;											// 카카오 아이디 
	public string	line;												
	/// <summary>
	/// Platform defaults to 9 unless overwritten before sending.
	/// </summary>
	public int		platform_type = 9;			// 플랫폼 종류
	/// <summary>
	/// Defaults to Android; the trailing note gives 0 for ios and 1 for Android.
	/// </summary>
	public int		os_type = (int)OSType.ANDROID;					// 모바일 디바이스 종류 ( 0 : ios, 1 : Android )
	public byte 	lord_gender = 1;
	public string country  = "kor";
	public string language = "kor";
	/// <summary>
	/// Defaults to -1 until set.
	/// </summary>
	public int	zone_offset = -1;
	/// <summary> 생성자 </summary>
	public Packet_CREATE_ACCOUNT() { CMD = NetworkDefine.CREATE_ACCOUNT; }
}

///////////////////////////////// Login Begin /////////////////////////////////////////////
/// <summary>
/// 로그인 begin
/// </summary>
public class CHECK_Teldevia_Bind : PacketCmd
{
	/// <summary>
	/// Login bind check; sent without auth fields.
	/// </summary>
	public string uid;
	public string nick_name;

	/// <summary> 생성자 </summary>
	public CHECK_Teldevia_Bind() { CMD = NetworkDefine.CHECK_Teldevia_Bind; }
}
