/*
 * Extends UI Text so that reading text returns a display-ready string while the stored text stays
 * raw. When the raw text is found to be right-to-left, UPersianUtils reshapes it and it is wrapped
 * by hand into lines that fit the rect width, measured with the font's glyph advances; otherwise
 * only reversed bold tags are repaired. Because the fix runs inside the getter, every read repeats
 * it, and BaseText returns the raw string.
 */
using System.Collections.Generic;
using UnityEngine;
using UPersian.Utils;
using UnityEngine.UI;

public class RtlText2 : Text
{
    protected char LineEnding = '\n';
    public override string text
    {
        get
        {
            return Fix(base.text);
        }
        set
        { 
            base.text = value;
        }
    }
    public string BaseText
    {
        get
        {
            return base.text;
        }
    }
    /// <summary>
    /// Overwritten by every Fix call, so it reflects the last text read.
    /// </summary>
    public bool isRtl = true;

    private string oldText = "";
    private string Fix(string value)
    {
        string baseText = value;
        isRtl = UPersianUtils.IsRtl(baseText);



        if (isRtl)
        {
  
            // Unity's own wrapping is turned off because LinningText inserts the line breaks
            // itself.
            horizontalOverflow = HorizontalWrapMode.Overflow;

            cachedTextGenerator.Populate(value, GetGenerationSettings(rectTransform.rect.size));
            string fixedText = UPersianUtils.RtlFix(baseText);
            // Loads the glyphs into the font texture so CalculateTextLen can read their advances.
            font.RequestCharactersInTexture(fixedText, fontSize, fontStyle);

            string s = LinningText(fixedText, font, fontSize, fontStyle, rectTransform.rect.width);
            cachedTextGenerator.GetCharactersArray();
            Debug.Log(cachedTextGenerator.characterCount.ToString());
            return s;
        }
        else
        {
            return FixRichText(baseText);
        }
    }

    private string LinningText(string inString, Font font, int fontSize, FontStyle fontStyle, float rectWidth)
    {
        string res = "";
        // Both two-character breaks become one '\n' before splitting; each paragraph is wrapped
        // separately and followed by '\n', so the result always ends with a line break.
        inString = inString.Replace("\n\r", LineEnding.ToString());
        inString = inString.Replace("\r\n", LineEnding.ToString());
        string[] strings = inString.Split(LineEnding);
        foreach (string st in strings)
        {
            res += LinningALineOfText(st, font, fontSize, fontStyle, rectWidth) + LineEnding.ToString(); ;
        }

        return res;
    }

    private string LinningALineOfText(string inString, Font font, int fontSize, FontStyle fontStyle, float rectWidth)
    {
        string lined = "";
        char[] separators = { ',', '.', ' ', LineEnding };
        string[] wordsInMessage = Split(inString, separators);

        string line = "";

        // Words go from last to first, each placed in front of the line, so the first emitted line
        // holds the string's last words; if the words are A B C and only two fit, the result is "B
        // C \nA ".
        for (int i = wordsInMessage.Length - 1; i >= 0; i--)
        {
            string word = wordsInMessage[i];

            // The line != "" check keeps a word wider than the rect alone on its own line instead
            // of emitting an empty line.
            if (line != "" && CalculateTextLen(line + ' ' + word) >= rectWidth)
            {

                lined += line + LineEnding.ToString();
                line = "";

            }
            line = word + ' ' + line;




        }
        lined += line;
        return lined;

    }
    private string FixRichText(string inStr )
    {
        // Only the bold tag is repaired; other reversed tags stay as they are.
        inStr = inStr.Replace(">b<", "<b>");
        inStr = inStr.Replace(">/b<", "</b>");

        return inStr;
    }
    



    /// <summary>
    /// Cuts after the nearest separator, keeps it with the piece before it and trims each piece,
    /// so "a, b" gives "a,", "", "b".
    /// </summary>
    private string[] Split(string inStr, char[] separators)
    {
        List<string> retStr = new List<string>();
        int i;
        for (int index = 0; index < inStr.Length; index = i + 1)
        {
            // 100000 marks that no separator was found after index.
            i = 100000;
            foreach (char c in separators)
            {
                int pos = inStr.IndexOf(c.ToString(), index);
                if (pos != -1 && pos < i)
                    i = pos;
            }
            if (i == 100000)
            {
                retStr.Add(inStr.Substring(index).Trim());
                break;
            }
     
           
            retStr.Add(inStr.Substring(index, i - index + 1).Trim());

        }
        return retStr.ToArray();
    }

    /// <summary>
    /// Adds up each character's advance in pixels, using the component's own font, size and style
    /// rather than the caller's parameters.
    /// </summary>
    private int CalculateTextLen(string message)
    {
        int textLen = 0;
        CharacterInfo ch = new CharacterInfo();
        foreach (char c in message.ToCharArray())
        {
            font.GetCharacterInfo(c, out ch, fontSize, fontStyle);
            textLen += ch.advance;
        }

        return textLen;
    }

    private void OnEnabled()
    {
        base.text = Fix(base.text);
    }
}
