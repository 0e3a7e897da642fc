/// <summary>
/// Typed integer identifier for career car number assets, built on BaseIdType.
/// </summary>
[System.Serializable]
public class CareerCarNumberId : BaseIdType< int, CareerCarNumberId >
{
    public CareerCarNumberId() { }
    private CareerCarNumberId( int val ) : base( val ) { }
}
