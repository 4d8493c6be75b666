/*
 * Rejects non-digits. Each digit is appended to the text together with the punctuation its
 * position needs, building the pattern (xxx) xxx-xxxx. The loop visits every index from 0 to the
 * current text length, but only the last index changes the text. Each pass up to index 13 sets the
 * caret, so the caret ends at the value for the last index.
 */
using UnityEngine;

namespace TMPro {
    //formats digits as (xxx) xxx-xxxx
    [System.Serializable]
    public class TMP_PhoneNumberValidator : TMP_InputValidator {
        public override char Validate(ref string text, ref int pos, char ch) {
            Debug.Log("Trying to validate...");

            if (ch < '0' || ch > '9') {
                return '\0';
            }

            int length = text.Length;

            // For the text "(12" of length 3, passes 0 to 3 run; pass 3 appends the digit and ")
            // ", giving "(123) " with the caret at 6.
            for (int i = 0; i < length + 1; i++) {
                bool isLast = i == length; //only the new character changes the text

                // Once the text is 14 characters or longer, the last index matches no case, so the
                // text is left as is and the caret stays at 14 from the earlier passes.
                switch (i) {
                    case 0:
                        // An empty text gets an opening bracket before its first digit.
                        if (isLast) text = "(" + ch;
                        pos = 2;
                        break;
                    case 1:
                        if (isLast) text = text + ch;
                        pos = 2;
                        break;
                    case 2:
                        if (isLast) text = text + ch;
                        pos = 3;
                        break;
                    case 3:
                        if (isLast) text = text + ch + ") ";
                        pos = 6;
                        break;
                    case 4:
                        if (isLast) text = text + ") " + ch;
                        pos = 7;
                        break;
                    case 5:
                        if (isLast) text = text + " " + ch;
                        pos = 7;
                        break;
                    case 6:
                        if (isLast) text = text + ch;
                        pos = 7;
                        break;
                    case 7:
                        if (isLast) text = text + ch;
                        pos = 8;
                        break;
                    case 8:
                        if (isLast) text = text + ch + "-";
                        pos = 10;
                        break;
                    case 9:
                        if (isLast) text = text + "-" + ch;
                        pos = 11;
                        break;
                    case 10:
                        if (isLast) text = text + ch;
                        pos = 11;
                        break;
                    case 11:
                        if (isLast) text = text + ch;
                        pos = 12;
                        break;
                    case 12:
                        if (isLast) text = text + ch;
                        pos = 13;
                        break;
                    case 13:
                        if (isLast) text = text + ch;
                        pos = 14;
                        break;
                }
            }

            return ch;
        }
    }
}
