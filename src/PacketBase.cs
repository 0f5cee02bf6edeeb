// Older name of the request base class. A request held as PacketBase is passed where a PacketCmd
// is taken (ParseRecievePacket), so PacketBase names that same class.
global using PacketBase = PacketCmd;
