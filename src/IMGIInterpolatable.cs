/// <summary>
/// Returns a T blended between this value and b by interp_t.
/// </summary>
interface IMGIInterpolatable<T>
{
    T Interpolate(T b, float interp_t);
}
