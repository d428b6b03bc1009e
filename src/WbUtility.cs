/*
 * Converts values to and from the text forms used elsewhere in the program. It also tests layer
 * masks, saves desktop screenshots and formats money amounts. getValue and getString pick a
 * converter by type and pair the convertTo/convertFrom helpers: slash-separated vectors and
 * colors, space-separated float and bool arrays, colon-separated int arrays, and enums by name.
 * getMoneyString builds the shared numberFormat on its first call and reuses it after that.
 */
using System.Globalization;
using System;
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public class WbUtility
{
    /// <summary>
    /// Replaces the culture's own currency symbol inside initNumberFormat.
    /// </summary>
    private const char CURRENCY_SYMBOL = '¢';

    /// <summary>
    /// Stays null until the first getMoneyString call fills it; after that every money string uses
    /// this one instance.
    /// </summary>
    public static NumberFormatInfo numberFormat = null;

    public static bool isInLayerMask(GameObject go, LayerMask mask)
    {
        // Shifts a single bit to the GameObject's layer and tests it against the mask. For
        // example, layer 3 gives 8, and a mask value of 10 (binary 1010) gives 10 & 8 = 8, so the
        // result is true.
        return (mask.value & (1 << go.layer)) > 0;
    }

    public static void takeScreenshot()
    {
        // Mobile platforms skip screenshots entirely; on other platforms the folder is created
        // first if it does not exist yet.
        if (!WbSystemSettings.wbPlatform.isMobile)
        {
            if (!Directory.Exists(WbSystemSettings.getScreenshotPath()))
            {
                Directory.CreateDirectory(WbSystemSettings.getScreenshotPath());
            }

            UnityEngine.Debug.Log("Screenshot saved to " + WbSystemSettings.getScreenshotPath() + "Screenshot_" + System.DateTime.Now.ToString("MMddyyy_HHmmss") + ".png");
            Application.CaptureScreenshot(WbSystemSettings.getScreenshotPath() + "Screenshot_" + System.DateTime.Now.ToString("MMddyyy_HHmmss") + ".png");
        }
    }

    /// <summary>
    /// Checks the exact primitive and Unity types before the enum test, then the array types; any
    /// other type returns null. Bool, int, float and double conversion errors propagate to the
    /// caller, while the vector, color and enum converters catch errors and return fallbacks.
    /// </summary>
    public static object getValue(string value, Type t)
    {
        if (t == typeof(string))
        {
            return value;
        }
        else if (t == typeof(bool))
        {
            return System.Convert.ToBoolean(value);
        }
        else if (t == typeof(int))
        {
            return System.Convert.ToInt32(value);
        }
        else if (t == typeof(float))
        {
            return System.Convert.ToSingle(value);
        }
        else if (t == typeof(double))
        {
            return System.Convert.ToDouble(value);
        }
        else if (t == typeof(Vector2))
        {
            return convertToVector2(value);
        }
        else if (t == typeof(Vector3))
        {
            return convertToVector3(value);
        }
        else if (t == typeof(Color))
        {
            return convertToColor(value);
        }
        else if (t.IsEnum)
        {
            return convertToEnum(value, t);
        }
        else if (t == typeof(float[]))
        {
            return convertToFloatArray(value);
        }
        else if (t == typeof(int[]))
        {
            return convertToIntArray(value);
        }
        else if (t == typeof(bool[]))
        {
            return convertToBoolArray(value);
        }

        return null;
    }

    /// <summary>
    /// The reverse of getValue. It calls GetType, so value must not be null. Colors are always
    /// written with their alpha, and unsupported types return null.
    /// </summary>
    public static string getString(object value)
    {
        if (value.GetType() == typeof(string))
        {
            return System.Convert.ToString(value);
        }
        else if (value.GetType() == typeof(bool))
        {
            return System.Convert.ToString(value);
        }
        else if (value.GetType() == typeof(int))
        {
            return System.Convert.ToString(value);
        }
        else if (value.GetType() == typeof(float))
        {
            return System.Convert.ToString(value);
        }
        else if (value.GetType() == typeof(double))
        {
            return System.Convert.ToString(value);
        }
        else if (value.GetType() == typeof(Vector2))
        {
            return convertFromVector2((Vector2)value);
        }
        else if (value.GetType() == typeof(Vector3))
        {
            return convertFromVector3((Vector3)value);
        }
        else if (value.GetType() == typeof(Color))
        {
            return convertFromColor((Color)value, true);
        }
        else if (value.GetType().IsEnum)
        {
            return convertFromEnum(value);
        }
        else if (value.GetType() == typeof(float[]))
        {
            return convertFromFloatArray((float[])value);
        }
        else if (value.GetType() == typeof(int[]))
        {
            return convertFromIntArray((int[])value);
        }
        else if (value.GetType() == typeof(bool[]))
        {
            return convertFromBoolArray((bool[])value);
        }

        return null;
    }

    public static Vector2 convertToVector2(string vec)
    {
        try
        {
            Vector2 vec2 = new Vector2();
            String[] dataFields = vec.Split('/');

            // A field count other than two leaves the vector at zero without throwing. For
            // example, "1.5/2" gives (1.5, 2), but "1/2/3" gives (0, 0).
            if (dataFields.Length == 2)
            {
                vec2.x = System.Convert.ToSingle(dataFields[0]);
                vec2.y = System.Convert.ToSingle(dataFields[1]);
            }

            return vec2;
        }
        catch (System.Exception)
        {
            // A number that fails to parse ends up here as well, so a bad field and a wrong field
            // count both produce a zero vector.
            return Vector2.zero;
        }
    }

    public static string convertFromVector2(Vector2 vec)
    {
        return vec.x + "/" + vec.y;
    }

    public static Vector3 convertToVector3(string vec)
    {
        try
        {
            Vector3 vec3 = new Vector3();
            String[] dataFields = vec.Split('/');

            // Only exactly three fields are read; any other count returns (0, 0, 0).
            if (dataFields.Length == 3)
            {
                vec3.x = System.Convert.ToSingle(dataFields[0]);
                vec3.y = System.Convert.ToSingle(dataFields[1]);
                vec3.z = System.Convert.ToSingle(dataFields[2]);
            }

            return vec3;
        }
        catch (System.Exception)
        {
            return Vector3.zero;
        }
    }

    public static string convertFromVector3(Vector3 vec)
    {
        return vec.x + "/" + vec.y + "/" + vec.z;
    }

    public static Color convertToColor(string color)
    {
        try
        {
            // A default Color starts with every channel at 0, so three fields leave alpha at 0.
            // For example, "1/0/0" gives (1, 0, 0, 0). Any count other than three or four leaves
            // all four channels at 0.
            Color col = new Color();
            String[] dataFields = color.Split('/');

            if (dataFields.Length == 3)
            {
                col.r = System.Convert.ToSingle(dataFields[0]);
                col.g = System.Convert.ToSingle(dataFields[1]);
                col.b = System.Convert.ToSingle(dataFields[2]);
            }

            if (dataFields.Length == 4)
            {
                col.r = System.Convert.ToSingle(dataFields[0]);
                col.g = System.Convert.ToSingle(dataFields[1]);
                col.b = System.Convert.ToSingle(dataFields[2]);
                col.a = System.Convert.ToSingle(dataFields[3]);
            }

            return col;
        }
        catch (System.Exception)
        {
            // A parse failure falls back to white, not to the all-zero color returned for a wrong
            // field count.
            return Color.white;
        }
    }

    public static string convertFromColor(Color color, bool alpha)
    {
        if (alpha)
        {
            return color.r + "/" + color.g + "/" + color.b + "/" + color.a;
        }
        else
        {
            return color.r + "/" + color.g + "/" + color.b;
        }
    }

    public static float[] convertToFloatArray(string data)
    {
        List<float> returnFloatList = new List<float>();
        // Every space-separated field must parse. An empty input string splits into one empty
        // field, and Convert.ToSingle throws on it.
        String[] dataFields = data.Split(' ');

        for (int i = 0; i < dataFields.Length; i++)
        {
            returnFloatList.Add(System.Convert.ToSingle(dataFields[i]));
        }

        return returnFloatList.ToArray();
    }

    public static string convertFromFloatArray(float[] data)
    {
        String returnString = String.Empty;

        for (int i = 0; i < data.Length; i++)
        {
            // Adds a separator only between elements, so {1.5, 2} becomes "1.5 2" and an empty
            // array becomes an empty string.
            returnString += System.Convert.ToString(data[i]) + (i < data.Length - 1 ? " " : String.Empty);
        }

        return returnString;
    }

    public static int[] convertToIntArray(string data)
    {
        List<int> returnIntList = new List<int>();
        String[] dataFields = data.Split(':');

        for (int i = 0; i < dataFields.Length; i++)
        {
            // Empty fields are skipped, unlike in the float and bool arrays. For example, "3::5:"
            // gives {3, 5}, and an empty string gives an empty array.
            if (dataFields[i] != String.Empty)
            {
                returnIntList.Add(System.Convert.ToInt32(dataFields[i]));
            }
        }

        return returnIntList.ToArray();
    }

    public static string convertFromIntArray(int[] data)
    {
        String returnString = String.Empty;

        for (int i = 0; i < data.Length; i++)
        {
            returnString += System.Convert.ToString(data[i]) + (i < data.Length - 1 ? ":" : String.Empty);
        }

        return returnString;
    }

    public static bool[] convertToBoolArray(string data)
    {
        List<bool> returnList = new List<bool>();
        String[] dataFields = data.Split(' ');

        for (int i = 0; i < dataFields.Length; i++)
        {
            // Only the exact text "1" counts as true. For example, "1 0 x" gives {true, false,
            // false}, and an empty string gives a single false.
            if (dataFields[i].Equals("1"))
            {
                returnList.Add(true);
            }
            else
            {
                returnList.Add(false);
            }
        }

        return returnList.ToArray();
    }

    public static string convertFromBoolArray(bool[] data)
    {
        String returnString = String.Empty;

        for (int i = 0; i < data.Length; i++)
        {
            returnString += System.Convert.ToString((data[i] ? 1 : 0)) + (i < data.Length - 1 ? " " : String.Empty);
        }

        return returnString;
    }

    public static object convertToEnum(string enumName, Type t)
    {
        try
        {
            // Enum.Parse matches the name case-sensitively here; an unknown name returns null
            // instead of throwing.
            return Enum.Parse(t, enumName);
        }
        catch (System.Exception)
        {
            return null;
        }
    }

    public static string convertFromEnum(object enumValue)
    {
        // Writes the enum member's name, which is the form convertToEnum expects back.
        return System.Convert.ToString(enumValue);
    }

    public static string getMoneyString(int value)
    {
        if (numberFormat == null)
        {
            initNumberFormat();
        }

        // The "C" format uses the shared format built below, so the output has no decimals and
        // ends with the custom symbol.
        return value.ToString("C",numberFormat);
    }

    public static string getMoneyString(float value)
    {
        if (numberFormat == null)
        {
            initNumberFormat();
        }

        return value.ToString("C", numberFormat);
    }

    private static void initNumberFormat()
    {
        // Starts from the German culture, which puts the symbol after the number with a space and
        // groups thousands with dots. Cloning gives a copy that can be changed safely.
        numberFormat = (NumberFormatInfo)new CultureInfo("de-DE").NumberFormat.Clone();
        numberFormat.CurrencySymbol = CURRENCY_SYMBOL.ToString();
        // With zero decimal digits, fractions are rounded away. For example, 1234567 gives
        // "1.234.567 ¢" and 12.6f gives "13 ¢".
        numberFormat.CurrencyDecimalDigits = 0;
    }
}
