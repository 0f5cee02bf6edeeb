/// <summary>
/// One monthly delivery (coocoo gift) the player bought, as the server sends it. shop_code is the
/// hex code of the shop product; monthly_start_date is empty when the delivery has not started;
/// rev_mail tells whether today's delivery mail was received.
/// </summary>
public class CooCooGift
{
    public string shop_code;
    public string monthly_start_date;
    public int remain_count;
    public bool rev_mail;
}
