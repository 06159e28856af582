/*
 * Debug page that shifts the UTC value stored in LocalFile.Version. OnEnter reads the stored value
 * into both originalUtc and utc. The month, day and hour buttons move utc by their signed
 * parameter. OnApply writes utc back and rebuilds this page, whose OnEnter then shows the new
 * stored value as the original.
 */
using System;
using UnityEngine;

/// <summary>
/// DLメニュー
/// </summary>
public class DebugPageDownloadMenu : DebugPageBase
{
    public int originalUtc = 0;
    public int utc = 0;

    protected override void OnEnter()
    {
        originalUtc = LocalFile.Version.GetUTC();
        utc = originalUtc;
        UpdateUI();
    }

    private void OnDeltaMonth(string delta)
    {
        // The shift is made in Japan time (UTC+9), so month and day steps follow Japanese calendar
        // boundaries, and the result is then converted back. AddMonths clamps to the month's last
        // day, so the 31st plus one month lands on the 30th of a 30-day month.
        var dt = TimeUtil.GetDateTimeUTC(utc).AddHours(9/* JST*/); // UTC->jp時間
        dt = dt.AddMonths(int.Parse(delta));
        dt = dt.AddHours(-9/* JST*/); // JP->UTC時間
        utc = TimeUtil.GetUnixTime(dt);
        UpdateUI();
    }

    private void OnDeltaDay(string delta)
    {
        var dt = TimeUtil.GetDateTimeUTC(utc).AddHours(9/* JST*/); // UTC->jp時間
        dt = dt.AddDays(int.Parse(delta));
        dt = dt.AddHours(-9/* JST*/); // JP->UTC時間
        utc = TimeUtil.GetUnixTime(dt);
        UpdateUI();
    }

    private void OnDeltaHour(string delta)
    {
        var dt = TimeUtil.GetDateTimeUTC(utc).AddHours(9/* JST*/); // UTC->jp時間
        dt = dt.AddHours(int.Parse(delta));
        dt = dt.AddHours(-9/* JST*/); // JP->UTC時間
        utc = TimeUtil.GetUnixTime(dt);
        UpdateUI();
    }

    private void OnApply()
    {
        LocalFile.Version.SetUTC(utc);
        ChangeAllWidgetEnable(false);
        ChangePage(this);
    }

    public override void UpdateUI()
    {
        pageLayout.GetWidget("LabelOriginalUTC").GetComponentInChildren<UILabel>().text = ToJapaneseString(TimeUtil.GetDateTimeUTC(originalUtc).AddHours(9/* JST*/));
        pageLayout.GetWidget("LabelUTC").GetComponentInChildren<UILabel>().text = ToJapaneseString(TimeUtil.GetDateTimeUTC(utc).AddHours(9/* JST*/));
    }

    private static string ToJapaneseString(DateTime dateTime)
    {
        return dateTime.Year + "/" + dateTime.Month + "/" + dateTime.Day + " " + dateTime.Hour + ":" + dateTime.Minute + ":" + dateTime.Second;
    }
}
