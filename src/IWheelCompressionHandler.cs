/// <summary>
/// Receives a wheel compression value as a float.
/// </summary>
public interface IWheelCompressionHandler
{
    void UpdateWheelCompression(float c);
}
