global using Shared;

namespace Shared
{
    /// <summary>
    /// The ERROR numbers of the server's replies. Every name of success is 0. The code both
    /// compares ERROR ints with these constants and keeps an ERROR typed as ErrorCodes (the
    /// per-item results of a reply), so an ErrorCodes value converts to and from its int.
    /// </summary>
    public struct ErrorCodes
    {
        private readonly int value;

        private ErrorCodes(int value)
        {
            this.value = value;
        }

        public static implicit operator int(ErrorCodes code)
        {
            return code.value;
        }

        public static implicit operator ErrorCodes(int value)
        {
            return new ErrorCodes(value);
        }

        public override string ToString()
        {
            return value.ToString();
        }

        public const int ERROR_NONE = 0;
        public const int ERROR_SUCCESS = 0;
        public const int NONE = 0;
        public const int NoError = 0;
        public const int SUCCESS = 0;
        public const int Success = 0;
        public const int kSUCCEEDED = 0;

        public const int ERROR_ALREADY_HAS_NICK = 1;
        public const int ERROR_ARENA_CHECK_TIME = 2;
        public const int ERROR_ECOIN_NOT_FOUND_EVENT = 3;
        public const int ERROR_EXPEDITION_ALREADY_START = 4;
        public const int ERROR_FRIEND_ALREADY_ADD_REQ = 5;
        public const int ERROR_FRIEND_ALREADY_HAS = 6;
        public const int ERROR_FRIEND_ALREADY_REMOVED = 7;
        public const int ERROR_FRIEND_NOT_FOUND = 8;
        public const int ERROR_FRIEND_OVER_COUNT_FRIEND = 9;
        public const int ERROR_GUILD_ALREADY_JOINED = 10;
        public const int ERROR_GUILD_CHECK_TIME = 11;
        public const int ERROR_GUILD_DIFF_DUNGEON_CODE = 12;
        public const int ERROR_GUILD_NOT_CLEAR_STAGE = 13;
        public const int ERROR_INFINITY_NOT_MATCH_MONTH = 14;
        public const int ERROR_MAIL_ALREADY_SEND = 15;
        public const int ERROR_MAIL_EXPIRED = 16;
        public const int ERROR_NOT_FOUND_ACCOUNT = 17;
        public const int ERROR_NPA_NICKNAME_EXIST_ALREADY = 18;
        public const int ERROR_PVP_CHECK_TIME = 19;
        public const int ERROR_RESERVE_ERROR = 20;
        public const int ERROR_RESTRICTION = 21;
        public const int ERROR_UNREGISTER = 22;
        public const int ERROR_VERSION_CHECK_FAIL = 23;
        public const int ERROR_XIGN_CODE_FAIL = 24;
        public const int ERROR_NOT_FOUND_CREATURE_CODE = 25;

        /// <summary>
        /// What NetworkRequester answers itself when the request could not reach the server.
        /// </summary>
        public const int ERROR_NOT_CONNECTED_NETWORK = 20002;
    }
}
