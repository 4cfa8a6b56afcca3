/*
 * Checks three library helpers on their own: the Easy Save 2 type for UI Text, the Play Games
 * response-status helper, and the video demo's menus. A Play session is created first, so the
 * engine and a save folder exist before any objects are made.
 */
using System.IO;
using System.Linq;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The library pieces: the Easy Save 2 type for UI Text, the status helper and the video menus.</summary>
public class LibraryTests
{
    [Fact]
    public void TextSettingsRoundTripThroughEasySave2InOrder()
    {
        new Play();
        Text text = new GameObject("text").AddComponent<Text>();
        text.alignment = TextAnchor.LowerRight;
        text.horizontalOverflow = HorizontalWrapMode.Overflow;
        text.verticalOverflow = VerticalWrapMode.Truncate;
        text.fontStyle = FontStyle.BoldAndItalic;
        text.hideFlags = HideFlags.DontSave;
        var type = new ES2UserType_UnityEngineUIText();
        var stream = new MemoryStream();
        type.Write(text, new ES2Writer(stream));
        // Writing and reading share one stream, so it is rewound to 0 before the read.
        stream.Position = 0;
        var copy = (Text)type.Read(new ES2Reader(stream));
        // Read builds a new Text rather than filling the original, yet every written setting comes
        // back.
        Assert.NotSame(text, copy);
        Assert.Equal((TextAnchor.LowerRight, HorizontalWrapMode.Overflow, VerticalWrapMode.Truncate, FontStyle.BoldAndItalic, HideFlags.DontSave),
            (copy.alignment, copy.horizontalOverflow, copy.verticalOverflow, copy.fontStyle, copy.hideFlags));
    }

    [Fact]
    public void OnlyPositiveStatusesAreSuccessful()
    {
        Assert.True(CommonTypesUtil.StatusIsSuccess(ResponseStatus.Success));
        // Zero and Timeout both count as failure; Success is the only status checked to pass.
        Assert.False(CommonTypesUtil.StatusIsSuccess((ResponseStatus)0));
        Assert.False(CommonTypesUtil.StatusIsSuccess(ResponseStatus.Timeout));
    }

    [Fact]
    public void VideoMainMenuOpensASettingsMenuThatClosesItself()
    {
        var play = new Play();
        var prefab = new GameObject("VideoSettings");
        prefab.AddComponent<UAP_Video_SettingsMenu>();
        var menu = new GameObject("VideoMenu").AddComponent<UAP_Video_MainMenu>();
        menu.m_SettingsMenu = prefab;
        menu.OnSettingsButtonPressed();
        // The menu opens a copy of the prefab, which is found as the settings menu whose object is
        // not the prefab.
        GameObject opened = Engine.FindAll<UAP_Video_SettingsMenu>().Single(m => m.gameObject != prefab).gameObject;
        Assert.True(opened.activeInHierarchy);
        opened.GetComponent<UAP_Video_SettingsMenu>().OnCloseButtonPressed();
        play.Type("wait 0.1");
        // After the 0.1-second wait, the closed menu's object converts to false, which shows it
        // has been destroyed.
        Assert.False(opened);
    }
}
