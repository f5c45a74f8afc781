/*
 * Shared helpers for localized duration text, in-place texture graying, and XML string
 * serialization.
 */
using System;
using UnityEngine;
using System.Xml.Serialization;
public static class Utility
{
    /// <summary>
    /// Shows at most the two largest nonzero units through message templates: 1 day 3 hours 20
    /// minutes uses template 7 with 1 and 3, 2 hours 0 minutes uses template 23, and a zero or
    /// negative span gives an empty string.
    /// </summary>
    public static string TimeSpanToText(TimeSpan tm)
    {
        string retValsTime = "0";
        if (tm.Days > 0)
        {
            if (tm.Hours > 0)
            {
                retValsTime = string.Format(MessaageManager.GetMessage(7), tm.Days, tm.Hours);
            }
            else
            {
                retValsTime = string.Format(MessaageManager.GetMessage(24), tm.Days);
            }

        }
        else if (tm.Hours > 0)
        {
            if (tm.Minutes != 0)
            {
                retValsTime = string.Format(MessaageManager.GetMessage(8), tm.Hours, tm.Minutes);
            }
            else
            {
                retValsTime = string.Format(MessaageManager.GetMessage(23),tm.Hours);
            }


        }
        else if (tm.Minutes > 0)
        {
            if (tm.Seconds > 0)
            {
                retValsTime = string.Format(MessaageManager.GetMessage(9), tm.Minutes, tm.Seconds);
            }
            else
            {
                retValsTime = string.Format(MessaageManager.GetMessage(25),tm.Minutes);
            }

        }
        else if (tm.Seconds > 0)
        {
            retValsTime = string.Format(MessaageManager.GetMessage(10), tm.Seconds);
        }
        else
        {
            retValsTime = "";
        }
        return retValsTime;

    }

    public static Texture2D MakeGrayscale(Texture2D tex)
    {
        // GetPixels needs a readable texture, and the pixels change in place, so the caller's
        // texture is altered and the same object is returned.
        Color[] pxls = tex.GetPixels();

        for (int i = 0; i < pxls.Length; i++)
        {
            // Luminance is halved, so white becomes 0.5 gray; alpha is kept.
            float val = pxls[i].grayscale*0.5f; ;
            pxls[i] = new Color(val, val, val, pxls[i].a);
        }

        tex.SetPixels(pxls);
        tex.Apply();

        return tex;
    }


    /// <summary>
    /// XmlSerializer works from the static type T, which must be public with a parameterless
    /// constructor; Deserialize reverses it, as in text.Deserialize&lt;T&gt;().
    /// </summary>
    public static string Serialize<T>(this T toSerialize)
    {
        XmlSerializer xmlSerializer = new XmlSerializer(typeof(T));
        System.IO.StringWriter textWriter = new System.IO.StringWriter();
        xmlSerializer.Serialize(textWriter, toSerialize);
        return textWriter.ToString();
    }

    public static T Deserialize<T>(this string toDeserialize)
    {
        XmlSerializer xmlSerializer = new XmlSerializer(typeof(T));
        System.IO.StringReader textReader = new System.IO.StringReader(toDeserialize);
        return (T)xmlSerializer.Deserialize(textReader);
    }
}
