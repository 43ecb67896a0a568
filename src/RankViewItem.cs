/*
 * Achievement row. It displays its target (numInt, or numFloat with "$" for 充值) and fills a bar
 * with the player's GameData stat divided by that target. When preposeItem is set, the row is
 * shown only once that earlier item reaches 100%, chaining the tiers. Visibility and fill are
 * computed once, in Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class RankViewItem : MonoBehaviour
{
    public Image progressImage;
    public Text numText;
    public AchieveType achieveType;
    public int numInt;
    public float numFloat;
    public RankViewItem preposeItem;

    void Start()
    {
        switch (achieveType)
        {
            case AchieveType.最高得分:
            case AchieveType.最高连击:
            case AchieveType.皮肤数量:
            case AchieveType.Round数:
            case AchieveType.复活次数:
            case AchieveType.消费金币:
            case AchieveType.消灭三角形:
            case AchieveType.获得金币:
            case AchieveType.分享次数:
                numText.text = numInt.ToString();
                break;
            case AchieveType.充值:
                numText.text = "$" + numFloat;
                break;
        }
        Refresh();
    }

    void Refresh()
    {
        // fillAmount clamps to 0–1, so a stat past the target simply shows a full bar.
        progressImage.fillAmount = Progress;
        if (preposeItem != null)
        {
            // A row becomes visible only after the previous tier is complete. Because this runs
            // only in Start, later progress is not reflected until the object is started again.
            if (preposeItem.Progress < 1)
            {
                gameObject.SetActive(false);
            }
            else
            {
                gameObject.SetActive(true);
            }
        }
    }

    public float Progress
    {
        get
        {
            switch (achieveType)
            {
                case AchieveType.最高得分:
                    // Ratio of stat to target. For example, BBTMaxScore 150 against numInt 200
                    // gives 0.75.
                    return 1f * GameData.BBTMaxScore / numInt;
                case AchieveType.最高连击:
                    return 1f * GameData.BBTMaxCombo / numInt;
                case AchieveType.皮肤数量:
                    return 1f * GameData.OwnedThemeCount / numInt;
                case AchieveType.Round数:
                    return 1f * GameData.BBTMaxRound / numInt;
                case AchieveType.复活次数:
                    return 1f * GameData.ReviveCount / numInt;
                case AchieveType.消费金币:
                    return 1f * GameData.SpendCoins / numInt;
                case AchieveType.获得金币:
                    return 1f * GameData.GainCoins / numInt;
                case AchieveType.消灭三角形:
                    return 1f * GameData.KillTriangles / numInt;
                case AchieveType.分享次数:
                    return 1f * GameData.ShareCount / numInt;
                case AchieveType.充值:
                    // The purchase tier uses the float target because amounts are in dollars.
                    return 1f * GameData.PurchaseAmount / numFloat;
                default:
                    return 0;
            }
        }
    }
    public enum AchieveType
    {
        最高得分,
        最高连击,
        皮肤数量,
        Round数,
        复活次数,
        消费金币,
        消灭三角形,
        获得金币,
        分享次数,
        充值
    }
}
