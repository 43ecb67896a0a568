/*
 * Keeps player settings, statistics, coins and theme ownership as PlayerPrefs keys behind static
 * properties, so each read or write goes straight to PlayerPrefs and a key never set reads 0
 * unless a default is given. It also converts between hex strings and colors and builds hue-wheel
 * colors. It saves, restores and erases an interrupted round as three text files. Saving reads the
 * live round from GameControl2.Instance, and loading rebuilds it only by adding through that same
 * instance, so the instance must exist before LoadGameProgress runs.
 */
using UnityEngine;
using System.IO;

public class GameData
{
    /// <summary>
    /// The three progress files are handled together: one for round-wide values, one with a line
    /// per box, one with a line per prop.
    /// </summary>
    private static string GameProgressPath = Application.persistentDataPath + "/GameProgress";
    private static string GameProgressPath_Box = Application.persistentDataPath + "/GameProgressBox";
    private static string GameProgressPath_Prop = Application.persistentDataPath + "/GameProgressProp";

    public static bool NoAds
    {
        get
        {
            // Any positive stored value reads as true, and an unset key reads 0, so NoAds starts
            // false.
            if (PlayerPrefs.GetInt("NoAds") > 0) return true;
            else return false;
        }
        set
        {
            if (value) PlayerPrefs.SetInt("NoAds", 1);
            else PlayerPrefs.SetInt("NoAds", 0);
        }
    }

    public static int VideoAvailable
    {
        get
        {
            // Defaults to 1 when never written, unlike the counters below, which default to 0.
            return PlayerPrefs.GetInt("VideoAvailable", 1);
        }
        set
        {
            PlayerPrefs.SetInt("VideoAvailable", value);
        }
    }
    public static int RemainHour
    {
        get
        {
            return PlayerPrefs.GetInt("RemainHour");
        }
        set
        {
            PlayerPrefs.SetInt("RemainHour", value);
        }
    }

    public static int RemainMinute
    {
        get
        {
            return PlayerPrefs.GetInt("RemainMinute");
        }
        set
        {
            PlayerPrefs.SetInt("RemainMinute", value);
        }
    }
    
    public static string LastDate
    {
        get
        {
            return PlayerPrefs.GetString("LastDate", "0");
        }
        set
        {
            PlayerPrefs.SetString("LastDate", value);
        }
    }

    public static int GameCount
    {
        get
        {
            return PlayerPrefs.GetInt("GameCount");
        }
        set
        {
            PlayerPrefs.SetInt("GameCount", value);
        }
    }

    public static int MaxScore
    {
        get
        {
            return PlayerPrefs.GetInt("MaxScore");
        }
        set
        {
            PlayerPrefs.SetInt("MaxScore", value);
        }
    }

    public static int BBTMaxRound
    {
        get
        {
            return PlayerPrefs.GetInt("BBTMaxRound");
        }
        set
        {
            PlayerPrefs.SetInt("BBTMaxRound", value);
        }
    }

    public static int BBTMaxScore
    {
        get
        {
            return PlayerPrefs.GetInt("BBTMaxScore");
        }
        set
        {
            PlayerPrefs.SetInt("BBTMaxScore", value);
        }
    }

    public static int BBTMaxCombo
    {
        get
        {
            return PlayerPrefs.GetInt("BBTMaxCombo");
        }
        set
        {
            PlayerPrefs.SetInt("BBTMaxCombo", value);
        }
    }


    /// <summary>
    /// The setter leaves GainCoins and SpendCoins alone; ChangeCoin keeps those totals in step.
    /// </summary>
    public static int Coin
    {
        get
        {
            return PlayerPrefs.GetInt("Coin");
        }
        set
        {
            PlayerPrefs.SetInt("Coin", value);

        }
    }

    public static int ReviveCount
    {
        get
        {
            return PlayerPrefs.GetInt("ReviveCount");
        }
        set
        {
            PlayerPrefs.SetInt("ReviveCount", value);
        }
    }
    public static int SpendCoins
    {
        get
        {
            return PlayerPrefs.GetInt("SpendCoins");
        }
        set
        {
            PlayerPrefs.SetInt("SpendCoins", value);
        }
    }

    public static int GainCoins
    {
        get
        {
            return PlayerPrefs.GetInt("GainCoins");
        }
        set
        {
            PlayerPrefs.SetInt("GainCoins", value);
        }
    }

    public static int KillTriangles
    {
        get
        {
            return PlayerPrefs.GetInt("KillTriangles");
        }
        set
        {
            PlayerPrefs.SetInt("KillTriangles", value);

        }
    }

    public static int ShareCount
    {
        get
        {
            return PlayerPrefs.GetInt("ShareCount");
        }
        set
        {
            PlayerPrefs.SetInt("ShareCount", value);
        }
    }

    public static float PurchaseAmount
    {
        get
        {
            return PlayerPrefs.GetFloat("PurchaseAmount");
        }
        set
        {
            PlayerPrefs.SetFloat("PurchaseAmount", value);
        }
    }

    /// <summary>
    /// Expects "#RRGGBB": index 0 is skipped and each hex pair is divided by 255, e.g. "#FF8000"
    /// gives (1, 0.502, 0) with alpha 1; a shorter string throws from Substring.
    /// </summary>
    public static Color H2C(string h)
    {
        return new Color(
            int.Parse(h.Substring(1, 2), System.Globalization.NumberStyles.HexNumber) / 255f,
            int.Parse(h.Substring(3, 2), System.Globalization.NumberStyles.HexNumber) / 255f,
            int.Parse(h.Substring(5, 2), System.Globalization.NumberStyles.HexNumber) / 255f);
    }

    /// <summary>
    /// Each channel is scaled to 0–255 and rounded by Convert.ToByte, e.g. 0.5 gives 127.5, which
    /// rounds to 128 and is written as "80". A channel outside 0..1 overflows the byte and throws.
    /// Alpha is dropped.
    /// </summary>
    public static string C2H(Color c)
    {
        return string.Format("#{0:X2}{1:X2}{2:X2}",
            System.Convert.ToByte(c.r * 255f), System.Convert.ToByte(c.g * 255f), System.Convert.ToByte(c.b * 255f)); // 使用X2,x不通用
    }

   public static Color GradientColor(float evaluate)
    {
        return GradientColor(evaluate, 0f, 1f);
    }

    /// <summary>
    /// Walks the six edges of the RGB hue wheel between min and max; only the fractional part of
    /// evaluate matters, so 1.25 and 0.25 give the same color.
    /// </summary>
    public static Color GradientColor(float evaluate, float min, float max)
    {
        min = Mathf.Clamp01(min);
        // If max is below min, max becomes min and every channel collapses to one gray level.
        max = Mathf.Clamp(max, min, 1f);
        // The cast truncates toward zero, so -0.25 stays -0.25 and the next step wraps it to 0.75.
        evaluate -= (int)evaluate;
        if (evaluate < 0f)
            evaluate = 1 + evaluate;
        evaluate = Mathf.Clamp01(evaluate);
        // Each whole unit now picks one segment, e.g. 0.25 becomes 1.5 and the second branch gives
        // (0.5, 1, 0) for min 0 and max 1.
        evaluate *= 6f;

        if (evaluate < 1f)
            return new Color(max, min + evaluate * (max - min), min);
        if (evaluate < 2f)
            return new Color(min + (2 - evaluate) * (max - min), max, min);
        if (evaluate < 3f)
            return new Color(min, max, min + (evaluate - 2) * (max - min));
        if (evaluate < 4f)
            return new Color(min, min + (4 - evaluate) * (max - min), max);
        if (evaluate < 5f)
            return new Color(min + (evaluate - 4) * (max - min), min, max);
        if (evaluate < 6f)
            return new Color(max, min, min + (6 - evaluate) * (max - min));
        return Color.white;
    }

    public static int ThemeList
    {
        get
        {
            return PlayerPrefs.GetInt("ThemeList", 1);
        }
        set
        {
            PlayerPrefs.SetInt("ThemeList", value);
        }
    }
    public static int SelectTheme
    {
        get
        {
            return PlayerPrefs.GetInt("SelectTheme", 1);
        }
        set
        {
            PlayerPrefs.SetInt("SelectTheme", value);
        }
    }

    /// <summary>
    /// Treats ThemeList as a bit mask and counts set bits 0–17; the default of 1 gives 1, and
    /// higher bits are ignored.
    /// </summary>
    public static int OwnedThemeCount
    {
        get
        {
            int count = 0;
            for (int i = 0; i < 18; i++)
            {
                if ((ThemeList & (1 << i)) > 0)
                    count++;
            }
            return count;
        }
    }

    /// <summary>
    /// Written with DateTime.ToString and read back with Convert.ToDateTime, both in the current
    /// culture.
    /// </summary>
    public static System.DateTime DailyRewardDate
    {
        get
        {
            return System.Convert.ToDateTime(PlayerPrefs.GetString("DailyRewardDate", "001/1/1 00:00:00"));
        }
        set
        {
            PlayerPrefs.SetString("DailyRewardDate", value.ToString());
        }
    }

    /// <summary>
    /// Positive amounts always credit Coin and GainCoins. Zero or negative amounts are a cost,
    /// charged only if Coin covers it in full; e.g. with Coin 50, ChangeCoin(-80) changes nothing.
    /// Callers that need to know whether the charge happened must compare Coin before and after.
    /// </summary>
    public static void ChangeCoin(int num)
    {
        if (num > 0)
        {
            Coin += num;
            GainCoins += num;
        }
        else
        {
            num = -num;
            if (Coin >= num)
            {
                Coin -= num;
                SpendCoins += num;
            }
        }
    }

    #region ProgressData

    /// <summary>
    /// The main file holds five lines in a fixed order (passRow, shot position as "x|y", ball
    /// count, revived, score), and LoadGameProgress reads them back in that same order.
    /// </summary>
    public static void SaveGameProgress()
    {
        StreamWriter sw = File.CreateText(GameProgressPath);
        sw.WriteLine(GameControl2.Instance.passRow);
        sw.WriteLine(GameControl2.Instance.shotPosition.x + "|" + GameControl2.Instance.shotPosition.y);
        sw.WriteLine(GameControl2.Instance.balls.Count);
        sw.WriteLine(GameControl2.Instance.revived);
        sw.WriteLine(GameControl2.Instance.score);
        sw.Close();

        StreamWriter sw_Box = File.CreateText(GameProgressPath_Box);
        foreach (var item in GameControl2.Instance.boxes)
        {
            // The "(Clone)" suffix Unity adds to instantiated objects is stripped so the bare name
            // can be passed back to AddBox.
            sw_Box.WriteLine(item.Y + "|" + item.X + "|" + item.maxHP + "|" + item.hp + "|" + item.gameObject.name.Replace("(Clone)", string.Empty));
        }
        sw_Box.Close();

        StreamWriter sw_Prop = File.CreateText(GameProgressPath_Prop);
        foreach (var item in GameControl2.Instance.props)
        {
            // Only enabled props are saved, with the enum written as its integer.
            if (item.enabled)
                sw_Prop.WriteLine(item.Y + "|" + item.X + "|" + (int)item.propType);
        }
        sw_Prop.Close();
    }

    /// <summary>
    /// A missing file is skipped; without the main file, passRow and score end at 0.
    /// </summary>
    public static void LoadGameProgress()
    {
        Debug.Log(GameProgressPath);
        int passRow = 0;
        int score = 0;
        if (File.Exists(GameProgressPath))
        {
            using StreamReader sr = File.OpenText(GameProgressPath);
            int.TryParse(sr.ReadLine(), out passRow);
            string[] shotPosition = sr.ReadLine().Split('|');
            GameControl2.Instance.shotPosition = new Vector2(float.Parse(shotPosition[0]), float.Parse(shotPosition[1]));
            // The shot position must already be set here, because every restored ball spawns
            // there.
            for (int i = int.Parse(sr.ReadLine()); i > 0; i--)
            {
                GameControl2.Instance.AddBall(GameControl2.Instance.shotPosition);
            }
            bool.TryParse(sr.ReadLine(), out GameControl2.Instance.revived);
            int.TryParse(sr.ReadLine(), out score);
            sr.Close();
        }
        if (File.Exists(GameProgressPath_Box))
        {
            using StreamReader sr = File.OpenText(GameProgressPath_Box);
            // Trim drops the final newline, but CRLF lines still end in '\r', which is why the
            // name field is trimmed below.
            string[] resultString = sr.ReadToEnd().Trim().Split('\n');
            foreach (var item in resultString)
            {
                if (string.IsNullOrEmpty(item))
                    continue;
                string[] str = item.Split('|');
                // passRow is set to each saved row before AddBox and restored at the end.
                GameControl2.Instance.passRow = int.Parse(str[0]);
                Box2 box = GameControl2.Instance.AddBox(int.Parse(str[1]), int.Parse(str[2]), false, (str[4]).TrimEnd('\r'), false);
                // hp is applied after creation so a damaged box keeps its saved value, and
                // RefreshUI shows it.
                box.hp = int.Parse(str[3]);
                box.RefreshUI();
            }
            sr.Close();
        }
        if (File.Exists(GameProgressPath_Prop))
        {
            using StreamReader sr = File.OpenText(GameProgressPath_Prop);
            string[] resultString = sr.ReadToEnd().Trim().Split('\n');
            foreach (var item in resultString)
            {
                if (string.IsNullOrEmpty(item))
                    continue;
                string[] str = item.Split('|');
                GameControl2.Instance.passRow = int.Parse(str[0]);
                GameControl2.Instance.AddProp(int.Parse(str[1]), (Prop.PropType)int.Parse(str[2]), false);
                if (int.Parse(str[2]) == (int)Prop.PropType.Split)
                    GameControl2.Instance.hasSplitTool = true;
            }
            sr.Close();
        }

        // This must come last, because the box and prop loops overwrite passRow line by line.
        GameControl2.Instance.passRow = passRow;
        GameControl2.Instance.score = score;
    }

    /// <summary>
    /// Deletes whichever progress files exist, so a later LoadGameProgress restores nothing.
    /// </summary>
    public static void ClearGameProgress()
    {
        Debug.Log(GameProgressPath);
        if (File.Exists(GameProgressPath))
        {
            File.Delete(GameProgressPath);
        }
        if (File.Exists(GameProgressPath_Box))
        {
            File.Delete(GameProgressPath_Box);
        }
        if (File.Exists(GameProgressPath_Prop))
        {
            File.Delete(GameProgressPath_Prop);
        }
    }

    #endregion
}
