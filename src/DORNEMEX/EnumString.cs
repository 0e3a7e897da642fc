namespace DORNEMEX
{
	/// <summary>
	/// An enum value carried as its name, as menu payload strings carry it; parsing is exact.
	/// </summary>
	public class EnumString<T> where T : struct, System.Enum
	{
		public readonly T enumVal;

		public EnumString(string name)
		{
			enumVal = (T)System.Enum.Parse(typeof(T), name);
		}
	}
}
