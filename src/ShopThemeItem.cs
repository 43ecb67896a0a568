/*
 * Shows one shop entry for a theme and keeps its state in GameData. Ownership is stored as one bit
 * per entry in GameData.ThemeList, and the current choice is stored as a single bit in
 * GameData.SelectTheme. Refresh reads both values to switch the buy and select buttons and the
 * highlight. Buy and Select write those values and then ask the current ShopView to refresh.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopThemeItem : MonoBehaviour
{
    /// <summary>
    /// Each member's position is its bit index: ball1 is bit 0 (value 1), ball5 is bit 4 (16), and
    /// random is bit 12 (4096).
    /// </summary>
    public enum ShopThemeType
    {
        ball1,
        ball2,
        ball3,
        ball4,
        ball5,
        ball6,
        ball7,
        ball8,
        ball9,
        ball10,
        ball11,
        ball12,
        random
    }

    public ShopThemeType shopThemeType;


    public Image iconImage;
    public Image selectBGImage;

    public GameObject buyGO;
    public GameObject selectGO;
    public GameObject selected;

    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void Refresh()
    {
        // The random entry's buy and select objects are never toggled here, because it needs no
        // purchase.
        if (shopThemeType != ShopThemeType.random)
        {
            if ((GameData.ThemeList & (1 << (int)shopThemeType)) > 0)
            {
                this.buyGO.SetActive(false);
                this.selectGO.SetActive(true);
            }
            else
            {
                this.buyGO.SetActive(true);
                this.selectGO.SetActive(false);
            }
        }

        // SelectTheme holds a single bit, so exact equality decides the highlight rather than a
        // mask test.
        if (GameData.SelectTheme == (1 << (int)shopThemeType))
        {
            this.iconImage.transform.localScale = Vector3.one * 1.2f;
            this.selected.SetActive(true);
        }
        else
        {
            this.iconImage.transform.localScale = Vector3.one;
            this.selected.SetActive(false);
        }
    }

    public bool hasBuy
    {
        get { return ((GameData.ThemeList & (1 << (int)shopThemeType)) > 0);}
        set
        {
            if (value)
            {
                GameData.ThemeList |= (1 << (int)shopThemeType);
            }
            else
            {
                // Only this entry's bit is cleared, so ownership of the other entries is left
                // intact.
                GameData.ThemeList &= ~(1 << (int)shopThemeType);
            }
        }
    }

    public void Buy()
    {
        // With fewer than 200 coins nothing is charged; the shop's DoCoin runs and a sound plays
        // instead.
        if (GameData.Coin < 200)
        {
            View<ShopView>.Current.DoCoin();
            SoundManager.Play(SoundManager.SoundType.getItem, 1f);
            return;
        }
        AppUtils.Instance.UploadStatistic("商城道具购买成功", AppUtils.OperateType.CLICK);
        GameData.ChangeCoin(-200);
        // Ownership is set before Select so that Select's hasBuy check passes and the new purchase
        // becomes current.
        hasBuy = true;
        Select();
        View<ShopView>.Current.Refresh();

        SoundManager.Play(SoundManager.SoundType.color_coins, 1f);
    }

    public void Select()
    {
        // For an unowned entry that is not random, the selection is left unchanged and only the
        // view is refreshed.
        if (hasBuy || shopThemeType == ShopThemeType.random)
        {
            AppUtils.Instance.UploadStatistic("商城中任意道具点击", AppUtils.OperateType.CLICK);
            GameData.SelectTheme = 1 << (int) shopThemeType;
        }

        View<ShopView>.Current.Refresh();
    }
}
