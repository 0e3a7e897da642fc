/// <summary>
/// Typed integer identifier for employees, built on BaseIdType.
/// </summary>
[System.Serializable]
public class EmployeeId : BaseIdType< int, EmployeeId >
{
    public EmployeeId() { }
    public EmployeeId( int val ) : base( val ) { }
}
