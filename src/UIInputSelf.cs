/*
 * A UIInput whose length limit counts characters above code 127 as two units, so wide characters
 * use up the limit twice as fast. InitLimit must run before typing to set the limit, label, text
 * color and an empty value.
 */
using UnityEngine;
public class UIInputSelf : UIInput
{
   
    public void InitLimit(int limit,Color fontColor)
    {
        characterLimit = limit;
        // FindChild needs a direct child named "Label"; if none exists, GetComponent is called on
        // null and throws.
        label = transform.FindChild("Label").GetComponent<UILabel>();
        activeTextColor = fontColor;
        mValue = string.Empty;
    }

    protected override void Insert(string text)
    {
        string leftText = GetLeftText();
        string rightText = GetRightText();
        int rt = rightText.Length;
        System.Text.StringBuilder sb = new System.Text.StringBuilder(leftText.Length + rightText.Length + text.Length);
        sb.Append(leftText);
        for (int i = 0, imax = text.Length; i < imax; ++i)
        {
            char c = text[i];

            if (c == '\b')
            {
                DoBackspace();
                continue;
            }

            // This check counts plain characters; the weighted check below is what enforces the
            // double width.
            if (characterLimit > 0 && sb.Length + rt >= characterLimit)
                break;

            if (onValidate != null) c = onValidate(sb.ToString(), sb.Length, c);
            else if (validation != Validation.None) c = Validate(sb.ToString(), sb.Length, c);

            if (c != (char)0)
                sb.Append(c);

            // With a limit of 4 and "ab" to the right, typing 中 gives a weighted length of 4 and
            // stays, while a second 中 reaches 6 and is removed.
            if (GetLength(sb.ToString() + rightText) > characterLimit && characterLimit > 0)
            {
                sb.Remove(sb.Length - 1, 1);
            }
        }

        // The caret goes after the inserted text, before the right-hand part.
        mSelectionStart = sb.Length;
        mSelectionEnd = mSelectionStart;

        for (int i = 0, imax = rightText.Length; i < imax; ++i)
        {
            char c = rightText[i];
            // The right-hand text is validated again at its new position, so a validator may
            // change or drop characters.
            if (onValidate != null) c = onValidate(sb.ToString(), sb.Length, c);
            else if (validation != Validation.None) c = Validate(sb.ToString(), sb.Length, c);
            if (c != 0) sb.Append(c);
        }
        mValue = sb.ToString();
        UpdateLabel();
        ExecuteOnChange();
    }

    /// <summary>
    /// Characters above code 127 count 2 and all others 1: "a中" counts 3.
    /// </summary>
    private int GetLength(string str)
    {
        int length = 0;

        for (int i = 0; i < str.Length; i++)
        {
            if (str[i] > 127)
            {
                length += 2;
            }
            else
            {
                length += 1;
            }
        }

        return length;
    }
}
