// ========================================================================== //
// SECTION ::                    Standard Includes                        :: //
// ========================================================================== //

using UnityEngine;

namespace NHostData
{
// ======================================================================== //
// SECTION ::                        Types                                :: //
// ======================================================================== //
public enum ConsoleValueType
{
	/// <summary>
	/// Tags a console value as float or bool. The explicit values 0 and 1 pin the numbering, so
	/// reordering the members does not change the stored or passed values.
	/// </summary>
	T_FLOAT = 0x0,
	T_BOOL = 0x1,
};
}// namespace NHostData
