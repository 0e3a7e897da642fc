/*
 * Per-font kerning lookup for car number digits. GetNumberKerning picks the font's table, finds
 * the entry for one digit and returns either its left or its right value. Font 0 and digits
 * outside 0 to 9 short-circuit to 0 before any table is built. CareerCarNumberInfo uses the left
 * value for the tens digit and the right value for the ones digit.
 */
using DORNEMEX;

namespace DORNEMEX
{
    public static class CareerCarNumberHelper
    {
		/// <summary>
		/// One digit's kerning, where n is the digit 0 to 9 and left and right are the values used
		/// when it stands on that side.
		/// </summary>
		private struct NumberKerning
		{
			public int n;
			public float left;
			public float right;

			public NumberKerning( int _n, float _left, float _right )
			{
				n = _n;
				left = _left;
				right = _right;
			}
		}

		private struct FontKerningInfo
		{
			public NumberKerning[] nk;
		}

		/// <summary>
		/// Builds a new table on every call, with nothing cached. Fonts 1 to 4 each get ten
		/// entries, one per digit; any other font gets a table whose nk array is left null.
		/// </summary>
		private static FontKerningInfo make_kerning_info( int font )
		{
			FontKerningInfo fki;

			switch( font )
			{
			case 1: // sans
				fki = new FontKerningInfo();
				fki.nk = new NumberKerning[]
				{
					new NumberKerning( 0,  0.22f,  0.22f ),
					new NumberKerning( 1,  0.088f,  0.088f ),
					new NumberKerning( 2,  0.22f,  0.2224f ),
					new NumberKerning( 3,  0.228f,  0.22f ),
					new NumberKerning( 4,  0.224f,  0.2224f ),
					new NumberKerning( 5,  0.22f,  0.22f ),
					new NumberKerning( 6,  0.22f,  0.2224f ),
					new NumberKerning( 7,  0.256f,  0.152f ),
					new NumberKerning( 8,  0.2216f,  0.22f ),
					new NumberKerning( 9,  0.2216f,  0.22f ),
				};
				break;

			case 2: // allan
				fki = new FontKerningInfo();
				fki.nk = new NumberKerning[]
				{
					new NumberKerning( 0,  0.18f,  0.18f ),
					new NumberKerning( 1,  0.085f,  0.085f ),
					new NumberKerning( 2,  0.182f,  0.18f ),
					new NumberKerning( 3,  0.18f,  0.18f ),
					new NumberKerning( 4,  0.18f,  0.183f ),
					new NumberKerning( 5,  0.18f,  0.185f ),
					new NumberKerning( 6,  0.18f,  0.18f ),
					new NumberKerning( 7,  0.185f,  0.188f ),
					new NumberKerning( 8,  0.178f,  0.175f ),
					new NumberKerning( 9,  0.185f,  0.188f ),
				};
				break;

			case 3: // gill
				fki = new FontKerningInfo();
				fki.nk = new NumberKerning[]
				{
					new NumberKerning( 0,  0.12f,  0.12f ),
					new NumberKerning( 1,  0.08f,  0.08f ),
					new NumberKerning( 2,  0.12f,  0.12f ),
					new NumberKerning( 3,  0.12f,  0.12f ),
					new NumberKerning( 4,  0.12f,  0.12f ),
					new NumberKerning( 5,  0.12f,  0.12f ),
					new NumberKerning( 6,  0.12f,  0.12f ),
					new NumberKerning( 7,  0.12f,  0.12f ),
					new NumberKerning( 8,  0.12f,  0.12f ),
					new NumberKerning( 9,  0.12f,  0.12f ),
				};
				break;

			case 4: // din
				fki = new FontKerningInfo();
				fki.nk = new NumberKerning[]
				{
					new NumberKerning( 0,  0.24f,  0.24f ),
					new NumberKerning( 1,  0.095f,  0.095f ),
					new NumberKerning( 2,  0.24f,  0.24f ),
					new NumberKerning( 3,  0.24f,  0.24f ),
					new NumberKerning( 4,  0.24f,  0.24f ),
					new NumberKerning( 5,  0.24f,  0.24f ),
					new NumberKerning( 6,  0.24f,  0.24f ),
					new NumberKerning( 7,  0.24f,  0.24f ),
					new NumberKerning( 8,  0.24f,  0.24f ),
					new NumberKerning( 9,  0.24f,  0.24f ),
				};
				break;

			default:
				fki = new FontKerningInfo();
				break;
			}

			return fki;
		}

		public enum KerningPlacement
		{
			LEFT,
			RIGHT
		}

		/// <summary>
		/// Example: font 1, digit 7 and LEFT find the entry whose n is 7 and return 0.256f, while
		/// RIGHT returns 0.152f. The -1 produced for a missing tens digit is caught by the range
		/// check and returns 0.
		/// </summary>
		public static float GetNumberKerning( int font, int n, KerningPlacement kp )
		{
			if ( font == 0 )
				return 0.0f;

			if ( n < 0 || n > 9 )
				return 0.0f;

			FontKerningInfo fki = make_kerning_info( font );

			// Matches on the stored n field rather than the array index, so entry order does not
			// matter.
			for( int i = 0; i < fki.nk.Length; ++i )
			{
				NumberKerning nki = fki.nk[i];
				if ( nki.n == n )
				{
					switch( kp )
					{
					case KerningPlacement.LEFT:
						return nki.left;

					case KerningPlacement.RIGHT:
						return nki.right;
					}
				}
			}

			return 0.0f;
		}
    }
}
