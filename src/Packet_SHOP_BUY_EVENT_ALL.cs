/*
 * Packet for SHOP_BUY_EVENT_ALL whose shop_list pairs shop codes with buy counts, filled from two
 * parallel lists by SetShopBuyEventAllPacket.
 */
using System.Collections.Generic;

public class Packet_SHOP_BUY_EVENT_ALL : PacketAuth
{
	public class Dailyeventshop
	{
		public string shop_code;

		public int buy_count;
	}

	public List<Dailyeventshop> shop_list;

	public Packet_SHOP_BUY_EVENT_ALL()
	{
		CMD = "SHOP_BUY_EVENT_ALL";
	}

	public void SetShopBuyEventAllPacket(List<string> shopCodeList, List<int> buyCountList)
	{
		// Lists of unequal length return early, leaving shop_list as it was, possibly still null.
		if (shopCodeList.Count != buyCountList.Count)
		{
			return;
		}
		if (shop_list == null)
		{
			shop_list = new List<Dailyeventshop>();
		}
		else
		{
			shop_list.Clear();
		}
		// Index i of each list becomes one entry, so [a, b] with [3, 1] gives (a, 3) then (b, 1).
		for (int i = 0; i < shopCodeList.Count; i++)
		{
			Dailyeventshop item = new Dailyeventshop
			{
				shop_code = shopCodeList[i],
				buy_count = buyCountList[i]
			};
			shop_list.Add(item);
		}
	}
}
