/*
 * Accepts only digits 0 to 9 and moves the caret one place; any other character yields the null
 * character.
 */
using UnityEngine;

namespace TMPro {
    //accepts only digits
    [System.Serializable]
    public class TMP_DigitValidator : TMP_InputValidator {
        public override char Validate(ref string text, ref int pos, char ch) {
            if (ch >= '0' && ch <= '9') {
                pos += 1;
                return ch;
            }

            return '\0';
        }
    }
}
