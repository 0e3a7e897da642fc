using System.Collections;

/// <summary>
/// One step of a DORNEMEXAnimSequence; Init runs before every run of the block, played or skipped.
/// </summary>
public interface IAnimatableSequenceBlock
{
    void Init();
    IEnumerator Animate();
    void SkipToEnd();
}
