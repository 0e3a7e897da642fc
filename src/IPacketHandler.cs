/*
 * Reads an incoming packet and returns an IWWWError, and fills an outgoing packet and returns a
 * bool.
 */
using WebAPI;

public interface IPacketHandler
{
    IWWWError HandleIncomingPacket(FrameworkNetPacket pw);
    bool MakeOutgoingPacket(FrameworkNetPacket pw);
}
