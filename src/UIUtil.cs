/*
 * Static UI helpers: version values read from Version, digit sprites and limit-break badges,
 * stat-difference labels, time and date strings built with DataString labels, icon scaling, effect
 * spawning from Resources, simple input checks, Unix time, SHA-1 hex and device ID. Every method
 * is static and holds no state. The overloads that take a BaseStat only pass its limitBreakCount
 * on to the int versions.
 */
using UnityEngine;
using System;
using System.Text;
using System.Security.Cryptography;

public class UIUtil
{
    // bundle code and resource version
    //-----------------------------------
    public static int GetBundleCode()
    {
        return Version.bundleVerCode;
    }
    
    public static string GetResVer()
    {
        return Version.resVersion;
    }
    // compare version
    //-----------------------------------
    public static int GetVersionNumber()
    {
        // Packs the three parts into decimal digits, so 1.2.3 gives 123. The result is unique only
        // while version2 and version3 stay within 0 to 9.
        return Version.version1 * 100 + Version.version2 * 10 + Version.version3;
    }

    public static string GetVersionName()
    {
        return string.Format("{0}.{1}.{2}", Version.version1, Version.version2, Version.version3);
    }
    //--------------------------------------
    public static void SetLimitUpIcon(UISprite sprite, BaseStat stat)
    {
        SetLimitUpIcon(sprite, stat.limitBreakCount);
    }

    public static void SetLimitUpIcon(UISprite sprite, int limitBreakCount)
    {
        // A positive count shows the sprite with a two-digit face name, so 3 gives
        // "limit_count03". Zero or a negative count hides the sprite.
        if (limitBreakCount > 0)
        {
            sprite.gameObject.SetActive(true);
            FaceLoader.Instance.SetFace(sprite, "limit_count" + limitBreakCount.ToString("00"));
        }
        else
        {
            sprite.gameObject.SetActive(false);
        }
    }

    public static string GetLimitUpName(string name, BaseStat stat)
    {
        return GetLimitUpName(name, stat.limitBreakCount);
    }

    public static string GetLimitUpName(string name, int limitBreakCount)
    {
        // Only zero returns the bare name. Any other count is appended, so 2 gives "Name +2".
        if (limitBreakCount == 0)
        {
            return name;
        }
        else
        {
            return name + " +" + limitBreakCount;
        }
    }
    //--------------------------------------
    public static bool SetNumber(UISprite[] nos, int value, int maxValue, string noName)
    {
        // At or above the cap, slot 1 shows the max sprite and returns true while every other slot
        // is hidden. The array therefore needs at least two sprites.
        if (value >= maxValue)
        {
            nos[1].spriteName = "ui_base_status_lv_max";
            nos[1].MakePixelPerfect();
            nos[1].gameObject.SetActive(true);

            int nosLen = nos.Length;
            for (int i = 0; i < nosLen; i++)
            {
                if (i == 1)
                    continue;

                nos[i].gameObject.SetActive(false);
            }
            return true;
        }
        else
        {
            SetNumber(nos, value, noName);
            return false;
        }
    }

    public static void SetNumber(UISprite[] nos, int value, string noName)
    {
        string format = string.Empty;
        int nosLen = nos.Length;
        for (int i = 0; i < nosLen; i++)
        {
            format += "0";
        }

        // Zero-pads the value to one character per sprite: three sprites with 42 give "042", and
        // each sprite takes noName plus its digit. A value with more digits than sprites shows
        // only its leading characters.
        string valueStr = value.ToString(format);
        for (int i = 0; i < nosLen; i++)
        {
            nos[i].gameObject.SetActive(true);
            nos[i].spriteName = noName + valueStr.Substring(i, 1);
            nos[i].MakePixelPerfect();
        }
    }

    public static void SetNumberDeactiveZero(UISprite[] nos, int value, string noName)
    {
        string format = string.Empty;
        value = Mathf.Abs(value);

        int nosLen = nos.Length;
        // start is the index of the first significant digit, and the slots before it are hidden.
        // Four sprites with 42 give start 2, so slots 2 and 3 show 4 and 2. A value of 0 shows
        // only the last slot.
        int start = nosLen - value.ToString().Length;
        for (int i = 0; i < nosLen; i++)
        {
            format += "0";
        }

        string valueStr = value.ToString(format);
        for (int i = 0; i < nosLen; i++)
        {
            if (i < start)
            {
                nos[i].gameObject.SetActive(false);
            }
            else
            {
                nos[i].gameObject.SetActive(true);
                nos[i].spriteName = noName + valueStr.Substring(i, 1);
                nos[i].MakePixelPerfect();
            }
        }
    }

    public static void SetAddStatLabel(UILabel l1, UILabel l2, int v1, int v2)
    {
        l1.text = v1.ToString();
        // The sign is written explicitly: v1=10 with v2=7 gives "(-3)", and equal values give
        // "(+0)".
        int minus = v2 - v1;
        if(minus < 0)
            l2.text = "(" + (v2 - v1).ToString() + ")";
        else
            l2.text = "(+" + (v2 - v1).ToString() + ")";

        // Places l2 ten units right of l1's right edge. That edge is l1's x plus its relative
        // width times its scale.
        l2.transform.localPosition = new Vector3(l1.transform.localPosition.x + l1.relativeSize.x * l1.transform.localScale.x + 10,
                                                 l1.transform.localPosition.y,
                                                 l1.transform.localPosition.z);
    }
    // 시간 관련 
    //--------------------------------
    /// <summary>
    /// 시간을 보기좋게 1시간 5분 30초 로
    /// </summary>
    public static string GetTimeStringKor( int sec )
    {
        // Hours are not wrapped into days, so 3725 gives 1 hour 2 minutes 5 seconds.
        int hour = sec / 60 / 60;
        int min = ( sec / 60 ) % 60;
        string str = string.Empty;
        sec %= 60;

        str += hour + DataString.Get("UI_HOUR");
        str += " " + min + DataString.Get("UI_MINITUE");
        str += " " + sec + DataString.Get("UI_SEC");
        return str;
    }
    /// <summary>
    /// 시간을 보기좋게 24분 7시간 8일
    /// </summary>
    public static string GetTimeStringShort( int sec )
    {
        // Only the largest whole unit is returned, truncated. 90000 gives 1 day, 5400 gives 1
        // hour, and anything under a minute gives 0 minutes.
        int min = (sec % 3600) / 60;
        int hour = sec / 3600;
        int day = hour/24;

        if (day > 0)
        {
            return day.ToString() + DataString.Get("UI_DAY");
        }
        else if (hour > 0)
        {
            return hour + DataString.Get("UI_HOUR");
        }
        else
        {
            return min + DataString.Get("UI_MINITUE");
        }
    }
    public static string GetTimeStringMiddle(int sec)
    {
        int min = (sec % 3600) / 60;
        int hour = sec / 3600;
        int day = hour / 24;

        sec %= 60;
        // Hours are wrapped only after the days are taken, so 90000 gives 1 day 1 hour. Anything
        // under an hour falls through to "MM:SS".
        hour %= 24;

        if (day > 0)
        {
            return day.ToString() + DataString.Get("UI_DAY") + hour + DataString.Get("UI_HOUR");
        }
        else if (hour > 0)
        {
            return hour + DataString.Get("UI_HOUR") + min + DataString.Get("UI_MINITUE");
        }
        else
        {
            return min.ToString("00") + ":" + sec.ToString("00");
        }
    }
    /// <summary>
    /// 분단위 시간.
    /// </summary>
    public static string GetTimeStringMMSS(int sec)
    {
        // Hours are dropped, so 3725 gives "02:05".
        int min = (sec % 3600) / 60;
        sec %= 60;
        return min.ToString("00") + ":" + sec.ToString("00");
    }

    public static string GetTimeStringHHMMSS(long t)
    {
        long day = t / (60 * 60 * 24);
        // Hours wrap within a day, so 90061 gives "01:01:01".
        long hour = (t % (60 * 60 * 24)) / 60 / 60;
        long min = (t % (60 * 60 * 24) % (60 * 60)) / 60;
        long sec = (t % (60 * 60 * 24) % (60 * 60)) % 60;

        return hour.ToString("00") + ":" + min.ToString("00") + ":" + sec.ToString("00");
    }
    // 아이콘 수정 높이에 맞춰서 가로도 
    //--------------------------------
    public static void SetIconStaticSize(int height, UISprite sprite)
    {
        // MakePixelPerfect resets the sprite to its native size first. Only sprites taller than
        // height shrink, and their width keeps the same ratio: 200x100 with height 50 becomes
        // 100x50.
        sprite.MakePixelPerfect();
        if (sprite.transform.localScale.y > height)
        {
            float ratio = height / sprite.transform.localScale.y;
            Vector3 scale = new Vector3(sprite.transform.localScale.x * ratio, height, 1);
            sprite.transform.localScale = scale;
        }
    }
    // 이펙트 Path에서 불러와서 만들기.
    //------------------------------------------
    public static GameObject MakeEffectFX(string effName, GameObject parent)
    {
        // Loads the prefab from the effect_FX folder under Resources, then parents the copy under
        // parent at local z -10.
        GameObject eff = Resources.Load("effect_FX/" + effName, typeof(GameObject)) as GameObject;
        GameObject effect = UnityEngine.Object.Instantiate(eff) as GameObject;

        effect.transform.parent = parent.transform;
        effect.transform.localPosition = new Vector3(0, 0, -10);
        return effect;
    }

    public static string GetTimeString(int unix)
    {       
        // Adds Unix seconds to the 1970 epoch with no time-zone conversion and formats the date as
        // year.MM.dd.
        DateTime date = new DateTime(1970, 1, 1, 0, 0, 0, 0);
        date = date.AddSeconds(unix);
        
        return date.Year + "." + date.Month.ToString("00") + "." + date.Day.ToString("00");
    }
    
    public static string GetBuffName(int type)
    {
        // Looks up the display text under the key "GUILD_BUFF_" plus the type number.
        return DataString.Get("GUILD_BUFF_" + type.ToString());
    }

    public static bool IsHaveAlphaNumber(string src)
    {
        // Returns true only if the string holds at least one ASCII letter and at least one ASCII
        // digit: "abc1" passes and "abc" does not.
        char[] checkStr = src.ToCharArray();

        bool HaveAlpha = false;
        for (int i = 0; i < checkStr.Length; i++)
        {
            char cVal = checkStr[i];
            if (cVal >= 'A' && cVal <= 'Z' || cVal >= 'a' && cVal <= 'z')
            {
                HaveAlpha = true;
                break;
            }
        }

        if (!HaveAlpha) return false;

        for (int i = 0; i < checkStr.Length; i++)
        {
            char cVal = checkStr[i];
            if (cVal >= '0' && cVal <= '9')
            {
                return true;
            }
        }

        return false;
    }

    public static bool IsEmailType(string src)
    {
        // This is a loose check. It needs three or more characters plus both an '@' and a '.'
        // anywhere in the string, in either order.
        if (src.Length < 3)
            return false;

        char[] checkStr = src.ToCharArray();

        bool HaveAlpha = false;
        for (int i = 0; i < checkStr.Length; i++)
        {
            char cVal = checkStr[i];
            if (cVal == '@')
            {
                HaveAlpha = true;
                break;
            }
        }

        for (int i = 0; i < checkStr.Length; i++)
        {
            char cVal = checkStr[i];
            if (cVal == '.')
            {
                if (HaveAlpha)
                    return true;
                else
                    return false;
            }
        }
        return false;
    }

    public static int GetUnixTime()
    {
        // Uses UTC, so the result does not depend on the device's time zone.
        System.DateTime time = System.DateTime.UtcNow;
        // Seconds since the 1970 epoch, truncated to int.
        int unixTime = (int)(time - new System.DateTime(1970, 1, 1)).TotalSeconds;
        return unixTime;
    }
 
    public static string MakeSHA1( string src )
    {
        StringBuilder hash = new StringBuilder();
 
        SHA1 sha = SHA1.Create();
        // The input is encoded with Encoding.Default, so the bytes hashed depend on the platform.
        // The digest is written as 40 lowercase hex characters.
        byte[] bytes = sha.ComputeHash(System.Text.Encoding.Default.GetBytes(src));
 
        for (int i = 0; i < bytes.Length; i++)
        {
            hash.Append(bytes[i].ToString("x2"));
        }
 
        string sha1 = hash.ToString();
        return sha1;
    }
    public static string GetMyUUID()
    {
        return SystemInfo.deviceUniqueIdentifier;
    }
}
