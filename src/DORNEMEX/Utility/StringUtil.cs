/*
 * Formatting helpers for ordinals, month and weekday names, cash, counts, signed numbers and race
 * goals, plus font size fitting and path separator or joining utilities.
 */
using System.IO;
using UnityEngine;
using System.Text;
using DORNEMEX.GameState;

namespace DORNEMEX.Utility {
    public static class StringUtil {

        /// <summary>
        /// Examples: 1 gives "1st", 22 gives "22nd", 13 gives "13th" through the 11 to 19 test, and
        /// 40 gives "40th". Both 0 and negative numbers match no branch and get no suffix, because
        /// C# remainders keep the sign.
        /// </summary>
        public static string MakeOrdinalString(this int num) {
            int lastDigit = num % 10;
            int lastTwoDigits = num % 100;

            // The capacity leaves room for the two-letter suffix.
            StringBuilder output = new StringBuilder( num.ToString(), num.ToString().Length + 2 );
            if ((lastDigit) == 4 || (lastDigit) == 5 || (lastDigit) == 6 ||
                (lastDigit) == 7 || (lastDigit) == 8 || (lastDigit) == 9 ||
                (lastDigit == 0 && num >= 10) || (lastTwoDigits >= 11 && lastTwoDigits <= 19)) {

                output.Append("th");
            }
            else if (lastDigit == 1) {
                output.Append("st");
            }
            else if (lastDigit == 2) {
                output.Append("nd");
            }
            else if (lastDigit == 3) {
                output.Append("rd");
            }

            return output.ToString();
        }

        /// <summary>
        /// The index is zero-based, so 0 gives "Jan" and 11 gives "Dec". Values outside 0 to 11
        /// throw IndexOutOfRangeException.
        /// </summary>
        public static string MakeMonthNameShort(int num) {
            string[] months = new string[]{ "Jan", "Feb", "Mar", "Apr", "May", "Jun", "Jul", "Aug", "Sep", "Oct", "Nov", "Dec"};
            return months[num];
        }

        public static string MakeMonthNameLong(int num) {
            string[] months = new string[]{ "January", "February", "March", "April", "May", "June", "July", "August", "September", "October", "November", "December"};
            return months[num];
        }

        /// <summary>
        /// N0 adds culture-specific group separators and no decimals, so 1234567 gives "$1,234,567"
        /// under en-US.
        /// </summary>
        public static string MakeCashString(this int amount) {

            string sign = "$";

            return sign + amount.ToString("N0");
        }

        /// <summary>
        /// The sign goes in front of the currency symbol, so -1500 gives "-$1,500".
        /// </summary>
        public static string MakeCashString(this long amount) {

            string sign = amount < 0 ? "-$" : "$";

            return sign + (amount < 0 ? -amount : amount).ToString("N0");
        }

        /// <summary>
        /// Zero or a negative amount shows "--" instead of a number.
        /// </summary>
        public static string MakeCountString(int amount) {
            if ( amount <= 0 ) {
                return "--";
            }

            return amount.ToString("N0");
        }

        /// <summary>
        /// 0 gives "0" with no sign, 5 gives "+5", and -1200 gives "-1,200".
        /// </summary>
        public static string MakeSignedString(this int amount) {
            if ( amount == 0 ) {
                return amount.ToString( "N0" );
            }

            return (amount > 0 ? "+" : "-") + Mathf.Abs(amount).ToString("N0");
        }

        /// <summary>
        /// desiredFinished is zero-based. 0 gives "WIN", and 2 gives "TOP 3", or "TOP 3 Finish"
        /// when is_long is set.
        /// </summary>
        public static string MakeGoalDescription(int desiredFinished, bool is_long) {
            if (desiredFinished == 0) {
                return "WIN";
            }

            int display = desiredFinished + 1;
            string output = "TOP " + display.ToString();

            if (is_long) {
                output += " Finish";
            }

            return output;
        }

        /// <summary>
        /// This DayOfWeek is the project's enum. LENGTH and any value without a case return null.
        /// </summary>
        public static string ConvertWeekdayToString(DayOfWeek day) {
            switch( day ) {
                case DayOfWeek.MONDAY: {
                    return "Monday";
                }

                case DayOfWeek.TUESDAY: {
                    return "Tuesday";
                }

                case DayOfWeek.WEDNESDAY: {
                    return "Wednesday";
                }

                case DayOfWeek.THURSDAY: {
                    return "Thursday";
                }

                case DayOfWeek.FRIDAY: {
                    return "Friday";
                }

                case DayOfWeek.SATURDAY: {
                    return "Saturday";
                }

                case DayOfWeek.SUNDAY: {
                    return "Sunday";
                }

                case DayOfWeek.LENGTH: {
                    break;
                }
            }

            return null;
        }

        /// <summary>
        /// Only exactly 1 is singular, so 0 gives "s".
        /// </summary>
        public static string PluralSuffix(int n) {
            return n == 1 ? string.Empty : "s";
        }

        /// <summary>
        /// The scale is capped at 1, so the font only ever shrinks. For example, a size of 40 with
        /// preferred width 200 and field size 150 gives a scale of 0.75 and a size of 30, truncated
        /// toward zero.
        /// </summary>
        public static int CalculateDesiredFontSize(int initial_font_size, float preferred_width, float text_field_size) {
            float diff = DORNEMEXMath.Min(text_field_size / preferred_width, 1);
            int desired_font_size = (int)(initial_font_size * diff);

            return desired_font_size;
        }

        public static string MakeUnityFriendlyPath(string path) {

            return path.Replace('\\', '/');
        }

        public static string MakeWindowsFriendlyPath(string path) {

            return path.Replace('/', '\\');
        }

        /// <summary>
        /// Folds Path.Combine from left to right, so "a", "b", "c" are joined with the platform
        /// separator. A rooted later segment replaces everything before it.
        /// </summary>
        public static string CombineAllPaths ( string path1, params string[] other_paths ) {
            string final_path = path1;

            for ( int i = 0; i < other_paths.Length; i ++ ) {
                final_path = Path.Combine ( final_path, other_paths[i] );
            }

            return final_path;
        }
    }
}
