/*
 * Maps the game's key codes to the characters they type, so the text input popup can build a
 * string from raw key presses. Each key either yields one character, chosen by the shift state
 * where the key has a shifted form, or yields no value when it types nothing. The popup scans
 * every key code each frame and asks this mapping for each one hit; a result of '\b' means delete
 * rather than append.
 */
using DORNEMEX.Input;
using System;

namespace DORNEMEX.UI.Screens.Popups.PCTextInputPopup
{
  public static class PCTextInputKeyboardHelper
  {
    /// <summary>
    /// Public entry point that passes straight through to get_char; a result without a value tells
    /// the caller to ignore the key.
    /// </summary>
    public static Nullable<char> GetCharForKeyCode(DORNEMEXKeyCode k, bool shifted)
    {
      return get_char(k, shifted);
    }

    private static Nullable<char> get_char(DORNEMEXKeyCode k, bool shifted)
    {
      // The shifted pairs follow the US keyboard layout, so number row 2 gives '@' and the
      // apostrophe key gives a double quote when shifted.
      switch (k)
      {
      // Backspace and tab return control characters; the popup treats '\b' as a request to drop
      // the last character and appends tab like any other character.
      case DORNEMEXKeyCode.BACKSPACE:
        return '\b';
      case DORNEMEXKeyCode.TAB:
        return '\t';
      case DORNEMEXKeyCode.SPACE:
        return ' ';
      // Numpad keys ignore the shift flag and always return the same digit or operator.
      case DORNEMEXKeyCode.NUMPAD_0:
        return '0';
      case DORNEMEXKeyCode.NUMPAD_1:
        return '1';
      case DORNEMEXKeyCode.NUMPAD_2:
        return '2';
      case DORNEMEXKeyCode.NUMPAD_3:
        return '3';
      case DORNEMEXKeyCode.NUMPAD_4:
        return '4';
      case DORNEMEXKeyCode.NUMPAD_5:
        return '5';
      case DORNEMEXKeyCode.NUMPAD_6:
        return '6';
      case DORNEMEXKeyCode.NUMPAD_7:
        return '7';
      case DORNEMEXKeyCode.NUMPAD_8:
        return '8';
      case DORNEMEXKeyCode.NUMPAD_9:
        return '9';
      // Numpad period, slash, star, minus and plus give the same characters as their unshifted
      // main-keyboard counterparts, so both routes type identical text.
      case DORNEMEXKeyCode.NUMPAD_PERIOD:
        return '.';
      case DORNEMEXKeyCode.NUMPAD_SLASH:
        return '/';
      case DORNEMEXKeyCode.NUMPAD_STAR:
        return '*';
      case DORNEMEXKeyCode.NUMPAD_MINUS:
        return '-';
      case DORNEMEXKeyCode.NUMPAD_PLUS:
        return '+';
      // Number row keys give the digit unshifted and the symbol printed above it when shifted, for
      // example NUMROW_9 gives '9' or '('.
      case DORNEMEXKeyCode.NUMROW_0:
        char ch1 = shifted ? ')' : '0';
        return ch1;
      case DORNEMEXKeyCode.NUMROW_1:
        char ch2 = shifted ? '!' : '1';
        return ch2;
      case DORNEMEXKeyCode.NUMROW_2:
        char ch3 = shifted ? '@' : '2';
        return ch3;
      case DORNEMEXKeyCode.NUMROW_3:
        char ch4 = shifted ? '#' : '3';
        return ch4;
      case DORNEMEXKeyCode.NUMROW_4:
        char ch5 = shifted ? '$' : '4';
        return ch5;
      case DORNEMEXKeyCode.NUMROW_5:
        char ch6 = shifted ? '%' : '5';
        return ch6;
      case DORNEMEXKeyCode.NUMROW_6:
        char ch7 = shifted ? '^' : '6';
        return ch7;
      case DORNEMEXKeyCode.NUMROW_7:
        char ch8 = shifted ? '&' : '7';
        return ch8;
      case DORNEMEXKeyCode.NUMROW_8:
        char ch9 = shifted ? '*' : '8';
        return ch9;
      case DORNEMEXKeyCode.NUMROW_9:
        char ch10 = shifted ? '(' : '9';
        return ch10;
      // Punctuation keys each carry two characters; EQUALS shifted gives '+', the same character
      // NUMPAD_PLUS gives without shift.
      case DORNEMEXKeyCode.APOSTROPHE:
        char ch11 = shifted ? '"' : '\'';
        return ch11;
      case DORNEMEXKeyCode.COMMA:
        char ch12 = shifted ? '<' : ',';
        return ch12;
      case DORNEMEXKeyCode.MINUS:
        char ch13 = shifted ? '_' : '-';
        return ch13;
      case DORNEMEXKeyCode.PERIOD:
        char ch14 = shifted ? '>' : '.';
        return ch14;
      case DORNEMEXKeyCode.SLASH:
        char ch15 = shifted ? '?' : '/';
        return ch15;
      case DORNEMEXKeyCode.SEMICOLON:
        char ch16 = shifted ? ':' : ';';
        return ch16;
      case DORNEMEXKeyCode.EQUALS:
        char ch17 = shifted ? '+' : '=';
        return ch17;
      case DORNEMEXKeyCode.LEFT_BRACKET:
        char ch18 = shifted ? '{' : '[';
        return ch18;
      case DORNEMEXKeyCode.BACKSLASH:
        char ch19 = shifted ? '|' : '\\';
        return ch19;
      case DORNEMEXKeyCode.RIGHT_BRACKET:
        char ch20 = shifted ? '}' : ']';
        return ch20;
      // TILDE gives the backtick unshifted and the tilde only with shift, the reverse of what its
      // name suggests.
      case DORNEMEXKeyCode.TILDE:
        return shifted ? '~' : '`';
      // Letter keys give lowercase unless shifted; there is no caps lock handling, so only the
      // shift flag decides case.
      case DORNEMEXKeyCode.A:
        char ch21 = shifted ? 'A' : 'a';
        return ch21;
      case DORNEMEXKeyCode.B:
        char ch22 = shifted ? 'B' : 'b';
        return ch22;
      case DORNEMEXKeyCode.C:
        char ch23 = shifted ? 'C' : 'c';
        return ch23;
      case DORNEMEXKeyCode.D:
        char ch24 = shifted ? 'D' : 'd';
        return ch24;
      case DORNEMEXKeyCode.E:
        char ch25 = shifted ? 'E' : 'e';
        return ch25;
      case DORNEMEXKeyCode.F:
        char ch26 = shifted ? 'F' : 'f';
        return ch26;
      case DORNEMEXKeyCode.G:
        char ch27 = shifted ? 'G' : 'g';
        return ch27;
      case DORNEMEXKeyCode.H:
        char ch28 = shifted ? 'H' : 'h';
        return ch28;
      case DORNEMEXKeyCode.I:
        char ch29 = shifted ? 'I' : 'i';
        return ch29;
      case DORNEMEXKeyCode.J:
        char ch30 = shifted ? 'J' : 'j';
        return ch30;
      case DORNEMEXKeyCode.K:
        char ch31 = shifted ? 'K' : 'k';
        return ch31;
      case DORNEMEXKeyCode.L:
        char ch32 = shifted ? 'L' : 'l';
        return ch32;
      case DORNEMEXKeyCode.M:
        char ch33 = shifted ? 'M' : 'm';
        return ch33;
      case DORNEMEXKeyCode.N:
        char ch34 = shifted ? 'N' : 'n';
        return ch34;
      case DORNEMEXKeyCode.O:
        char ch35 = shifted ? 'O' : 'o';
        return ch35;
      case DORNEMEXKeyCode.P:
        char ch36 = shifted ? 'P' : 'p';
        return ch36;
      case DORNEMEXKeyCode.Q:
        char ch37 = shifted ? 'Q' : 'q';
        return ch37;
      case DORNEMEXKeyCode.R:
        char ch38 = shifted ? 'R' : 'r';
        return ch38;
      case DORNEMEXKeyCode.S:
        char ch39 = shifted ? 'S' : 's';
        return ch39;
      case DORNEMEXKeyCode.T:
        char ch40 = shifted ? 'T' : 't';
        return ch40;
      case DORNEMEXKeyCode.U:
        char ch41 = shifted ? 'U' : 'u';
        return ch41;
      case DORNEMEXKeyCode.V:
        char ch42 = shifted ? 'V' : 'v';
        return ch42;
      case DORNEMEXKeyCode.W:
        char ch43 = shifted ? 'W' : 'w';
        return ch43;
      case DORNEMEXKeyCode.X:
        char ch44 = shifted ? 'X' : 'x';
        return ch44;
      case DORNEMEXKeyCode.Y:
        char ch45 = shifted ? 'Y' : 'y';
        return ch45;
      case DORNEMEXKeyCode.Z:
        char ch46 = shifted ? 'Z' : 'z';
        return ch46;
      default:
        // Any key not listed, such as ENTER, ESC, the shift keys themselves or NONE, returns an
        // empty value, which the popup's key scan skips when looking for a character.
        return new Nullable<char>();
      }
    }
  }
}
