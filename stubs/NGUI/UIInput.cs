// Stands in for NGUI's UIInput: a selected input takes Input.inputString each frame (printable
// text goes through Insert, '\b' erases, Enter submits) and shows its value on its label.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class UIInput : MonoBehaviour
{
    public enum Validation { None, Integer, Float, Alphanumeric, Username }
    public delegate char OnValidate(string text, int charIndex, char addedChar);

    public static UIInput current, selection;
    public UILabel label;
    public int characterLimit;
    public Validation validation = Validation.None;
    public OnValidate onValidate;
    public Color activeTextColor = Color.white;
    public string defaultText;
    public List<EventDelegate> onSubmit = new List<EventDelegate>(), onChange = new List<EventDelegate>();
    protected string mValue = "";
    protected int mSelectionStart, mSelectionEnd;
    Color mDefaultColor;
    bool mLabelRead;

    public string value
    {
        get { return mValue; }
        set
        {
            string v = value ?? "";
            bool changed = v != mValue;
            mValue = v;
            mSelectionStart = mSelectionEnd = v.Length;
            UpdateLabel();
            if (changed) ExecuteOnChange();
        }
    }

    public bool isSelected
    {
        get { return selection == this; }
        set
        {
            if (value == isSelected) return;
            if (value)
            {
                if (selection != null) selection.isSelected = false;
                selection = this;
                mSelectionStart = mSelectionEnd = mValue.Length;
            }
            else selection = null;
            UpdateLabel();
        }
    }

    // Sent by the camera when the input gains or loses the selection.
    protected virtual void OnSelect(bool selected) { isSelected = selected; }

    protected virtual void Update()
    {
        // Only Backspace and Enter act as keys here, whereas NGUI's input also moves the caret
        // with the arrow keys, deletes forward, and copies and pastes.
        if (!isSelected) return;
        string s = Input.inputString;
        if (string.IsNullOrEmpty(s)) return;
        int start = 0;
        for (int i = 0; i <= s.Length; i++)
        {
            char c = i < s.Length ? s[i] : '\0';
            if (i < s.Length && c >= ' ' && c != (char)127) continue;
            if (i > start) Insert(s.Substring(start, i - start));
            start = i + 1;
            if (c == '\b') DoBackspace();
            else if (c == '\n' || c == '\r') Submit();
        }
    }

    protected string GetLeftText() { return mValue.Substring(0, System.Math.Min(System.Math.Min(mSelectionStart, mSelectionEnd), mValue.Length)); }

    protected string GetRightText() { return mValue.Substring(System.Math.Min(System.Math.Max(mSelectionStart, mSelectionEnd), mValue.Length)); }

    // Replaces the selection with the validated text, up to characterLimit characters in all.
    protected virtual void Insert(string text)
    {
        string right = GetRightText();
        var sb = new StringBuilder(GetLeftText());
        foreach (char ch in text)
        {
            if (characterLimit > 0 && sb.Length + right.Length >= characterLimit) break;
            char c = onValidate != null ? onValidate(sb.ToString(), sb.Length, ch) : validation != Validation.None ? Validate(sb.ToString(), sb.Length, ch) : ch;
            if (c != 0) sb.Append(c);
        }
        mSelectionStart = mSelectionEnd = sb.Length;
        mValue = sb.Append(right).ToString();
        UpdateLabel();
        ExecuteOnChange();
    }

    // Erases the selection, or the character before the caret.
    protected void DoBackspace()
    {
        if (mSelectionStart == mSelectionEnd)
        {
            if (mSelectionStart < 1) return;
            mSelectionStart--;
        }
        Insert("");
    }

    protected virtual char Validate(string text, int pos, char ch)
    {
        bool digit = ch >= '0' && ch <= '9', letter = (ch >= 'a' && ch <= 'z') || (ch >= 'A' && ch <= 'Z');
        switch (validation)
        {
            case Validation.Integer: return digit || (ch == '-' && pos == 0 && !text.Contains("-")) ? ch : (char)0;
            case Validation.Float: return digit || (ch == '-' && pos == 0 && !text.Contains("-")) || (ch == '.' && !text.Contains(".")) ? ch : (char)0;
            case Validation.Alphanumeric: return digit || letter ? ch : (char)0;
            case Validation.Username: return digit || letter || ch == '_' ? char.ToLowerInvariant(ch) : (char)0;
        }
        return ch;
    }

    // Shows the value in activeTextColor, or the label's first text and color while empty and not selected.
    protected void UpdateLabel()
    {
        if (label == null) return;
        if (!mLabelRead)
        {
            mLabelRead = true;
            if (defaultText == null) defaultText = label.text;
            mDefaultColor = label.color;
        }
        bool empty = string.IsNullOrEmpty(mValue) && !isSelected;
        label.text = empty ? defaultText : mValue;
        label.color = empty ? mDefaultColor : activeTextColor;
    }

    protected void ExecuteOnChange()
    {
        current = this;
        EventDelegate.Execute(onChange);
        current = null;
    }

    public void Submit()
    {
        current = this;
        EventDelegate.Execute(onSubmit);
        current = null;
    }
}
