using System.Collections;

/// <summary>
/// Anything the DORNEMEXAnimationSystem can play: a transition or a decoration.
/// </summary>
public interface IAnimatable
{
    IEnumerator Animate();
    bool IsDone();
    void SkipToEnd();
}
