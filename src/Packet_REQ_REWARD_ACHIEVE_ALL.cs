/*
 * Packet for REQ_REWARD_ACHIEVE_ALL carrying acv_code_list, left null until assigned.
 */
using System.Collections.Generic;

public class Packet_REQ_REWARD_ACHIEVE_ALL : PacketAuth
{
	public List<string> acv_code_list;

	public Packet_REQ_REWARD_ACHIEVE_ALL()
	{
		CMD = "REQ_REWARD_ACHIEVE_ALL";
	}
}
