/*
 * Shows a deck slot's card with a green "Lv.N" label: SetCard stores the level and assigns the
 * card, OnSetInfo writes the label only for a positive chara type whose unit allows CanStrMix, and
 * Eject hides it and clears the slot.
 */
using UnityEngine;

public class HomeArenaDeckIcon : CUnit
{
    public UILabel levelLabel;
    public int level = 1;
    private Color levelColor = new Color(0f, 1f, 0f);

    public HomeArenaDeckIcon()
    {
    }

    /// <summary>
    /// A negative lv hides the label by zeroing its alpha but keeps the old text; with no label
    /// only the field changes.
    /// </summary>
    private void SetLevel(int lv)
    {
        level = lv;
        if (levelLabel == null)
        {
            return;
        }
        else
        {
            if (level < 0)
            {
                levelLabel.color = new Color(levelColor.r, levelColor.g, levelColor.b, 0f);
            }
            else
            {
                levelLabel.color = levelColor;
                levelLabel.text = string.Format("Lv.{0}", level);
            }
            return;
        }
    }

    protected override void OnSetInfo(Unit unit)
    {
        base.OnSetInfo(unit);
        if (_charaType > 0 && unit.CanStrMix)
        {
            // Reapplies the level field as it stands, e.g. 3 gives "Lv.3".
            SetLevel(level);
        }
    }

    public void SetCard(int no, int lv)
    {
        level = lv;
        SetCharaType(false, no);
        ShowBg();
    }

    public void Eject()
    {
        SetLevel(-1);
        ClearCharaType();
        HideBg();
    }

    /// <summary>
    /// Each handler forwards to target by SendMessage with this icon as argument; the four differ
    /// only in message name.
    /// </summary>
    public void OnClickRankingRewardUnit()
    {
        target.SendMessage("OnClickRewardRankingUnit", this);
    }

    public void OnPressRankingRewardUnit()
    {
        target.SendMessage("OnPressRewardRankingUnit", this);
    }

    public void OnClickSubjectRewardUnit()
    {
        target.SendMessage("OnClickSubjectUnit", this);
    }

    public void OnPressSubjectRewardUnit()
    {
        target.SendMessage("OnPressSubjectUnit", this);
    }
}
