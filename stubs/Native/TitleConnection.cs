// Stand-in for the title connection of the native networking library. No socket can be opened
// to a title server here, so Create gives none (the caller reports the failure).
using DORNEMEX.NG;

public static class TitleConnection
{
	public static ITitleConnection Create(CryptoDLL.StaticConnectionData data, PacketHandler handler)
	{
		return null;
	}

	/// <summary>The stand-in library writes no log, so there is nothing to hook up.</summary>
	public static void InstallCryptoLogFunc()
	{
	}
}
