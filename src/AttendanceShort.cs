using System.Collections.Generic;

/// <summary>
/// One short attendance the server runs for the account (relay, dormant relay or new user, by
/// short_type). check_list holds the days already checked; the server sends null instead of an
/// empty list, and then is_popup is false too.
/// </summary>
public class AttendanceShort
{
    public int short_type;
    public List<int> check_list;
    public bool is_popup;
}
