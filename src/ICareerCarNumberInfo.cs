/*
 * Describes a career car number resource by its id: the number as an int and as strings, its digit
 * sprites, and an offset for each digit.
 */
using UnityEngine;

public interface ICareerCarNumberInfo : IIdResourceType<CareerCarNumberId>
{
    int carNumber { get; }
    string carNumberString { get; }
    string menuNumberString { get; }
    Sprite tensDigitNumTexture { get; }
    Sprite numTexture { get; }
    Sprite numSmallTexture { get; }
    float tensDigitOffset { get; }
    float onesDigitOffset { get; }
}
