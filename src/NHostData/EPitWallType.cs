// ========================================================================== //
// SECTION ::                    Standard Includes                        :: //
// ========================================================================== //

using UnityEngine;

namespace NHostData
{
// ========================================================================== //
// SECTION ::                        Types                                :: //
// ========================================================================== //

public enum EPitWallType
{
	/// <summary>
	/// Two members take default numbering, ENTRY = 0 and EXIT = 1; inserting a member before EXIT
	/// would shift its value.
	/// </summary>
	ENTRY,
	EXIT,
}
}// namespace NHostData
