/*
 * Drives the purchase popups the way a player does: taps objects by their scene paths, types into
 * the popup's input, and pumps the world until the SHOP_BUY or GUILD_NAME request is answered. It
 * then reads labels, alarms, message boxes and the requests world.server recorded. The nickname
 * and mastery tests reach their windows from the lobby through InLordMenu. The guild tests open
 * the nickname popup directly and switch it into guild mode. Tap and Label come from GameWorld
 * through the static using.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static GameWorld;

/// <summary>
/// The purchases made through their own windows: the nickname change (from the lord menu's info
/// tab), the guild's new name (the same popup's guild variant) and the lord's mastery points,
/// against the server stand-in's reply files.
/// </summary>
public class ShopPurchaseWindowTests
{
    /// <summary>
    /// Scene path prefixes; child names are appended to them, as in Popup + "uiOKButton".
    /// </summary>
    const string Popup = "GUI/ShopNickNamePopup/";
    const string Mastery = "GUI/LordMasteryPurchaseGUI/";

    static UIInput Input()
    {
        // The input is looked up again on each call, so it finds the one under whichever popup is
        // open at that moment.
        return GameObject.Find(Popup + "uiInput").GetComponent<UIInput>();
    }

    static string Alarm()
    {
        // Confirms the current alarm and returns its text, or null when Confirm returns no alarm.
        AlarmData alarm = AlarmManager.instance.Confirm();
        return alarm == null ? null : alarm.messageText;
    }

    /// <summary>The lord menu reached from the lobby as the player does.</summary>
    static GameWorld InLordMenu()
    {
        // EnterLobby has to come first, because the lord button's path lies under the lobby
        // window.
        GameWorld world = new GameWorld(true);
        world.EnterLobby();
        Tap("GUI/MainLobbyGUI/uiLordButton");
        return world;
    }

    #region Nickname
    [Fact]
    public void TheLordMenuBuysANicknameChangeOnceTheBoxIsChecked()
    {
        using (GameWorld world = InLordMenu())
        {
            Tap("GUI/LordMenuGUI/uiLordInfoMenu/uiChangeNickNameButton");
            Assert.Equal("Change Nickname", Label(Popup + "uiTitle"));
            Input().value = "Bertram";

            // The first OK is tapped with the box unchecked: the popup stays open, and the test
            // ticks the box before tapping OK again.
            Tap(Popup + "uiOKButton");
            Assert.True(GUIManager.instance.IsOpen(WindowType.ShopNickNamePopup));
            Tap(Popup + "uiCheckBox");
            Tap(Popup + "uiOKButton");
            world.RunUntilAnswered();

            // The shop code and the typed name travel together in one SHOP_BUY request.
            Assert.Contains("\"shop_code\":\"380001\"", world.LastRequest("SHOP_BUY"));
            Assert.Contains("\"nick_name\":\"Bertram\"", world.LastRequest("SHOP_BUY"));
            // After the reply the new name shows in both the lord menu and the lord info window,
            // and the popup is closed.
            Assert.Equal("Bertram", Label("GUI/LordMenuGUI/uiLordInfoMenu/uiNickNameLabel"));
            Assert.Equal("Bertram", Label("GUI/LordInfoGUI/uiNickNameLabel"));
            Assert.False(GUIManager.instance.IsOpen(WindowType.ShopNickNamePopup));
            Assert.Equal("Nickname change complete: Bertram", Alarm());
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void EmptyOrTooLongNicknamesAreRefusedATakenOneKeptAndAShortPurseClosesThePopup()
    {
        using (GameWorld world = InLordMenu())
        {
            Tap("GUI/LordMenuGUI/uiLordInfoMenu/uiChangeNickNameButton");
            // The box is ticked but the input is left empty, so the length check refuses before
            // anything is sent.
            Tap(Popup + "uiCheckBox");
            Tap(Popup + "uiOKButton");
            Assert.Equal("A nickname must be at least 2 characters long.", Alarm());
            Assert.Null(world.LastRequest("SHOP_BUY"));

            // Submitting 19 characters trims the value to its first 12 and raises the length
            // alarm.
            Input().value = "Bertramfromthehills";
            Input().Submit();
            Assert.Equal("Bertramfromt", Input().value);
            Assert.Equal("A nickname can be up to 12 characters long.", Alarm());

            // With the trimmed name in place, a taken-name reply leaves the lord's nickname
            // unchanged and the popup open for another try.
            world.server.SetReply("SHOP_BUY", "{\"ERROR\":" + Shared.ErrorCodes.ERROR_ALREADY_HAS_NICK + "}");
            Tap(Popup + "uiOKButton");
            world.RunUntilAnswered();
            Assert.Equal("That nickname is already taken.", Alarm());
            Assert.Equal("Aldric", LordUserManager.instance.lordUser.nickName);
            Assert.True(GUIManager.instance.IsOpen(WindowType.ShopNickNamePopup));

            // At 10 rubies the purchase is refused locally. The popup closes, and the alarm text
            // only has to start with the not-enough message.
            LordUserManager.instance.lordUser.cash = 10;
            Input().value = "Bertram";
            Tap(Popup + "uiCheckBox");
            Tap(Popup + "uiOKButton");
            Assert.False(GUIManager.instance.IsOpen(WindowType.ShopNickNamePopup));
            Assert.StartsWith("Not enough Rubies.", AlarmManager.instance.current.messageText);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }
    #endregion

    #region Guild name
    [Fact]
    public void TheGuildVariantRenamesTheGuildForItsCost()
    {
        using (GameWorld world = new GameWorld(true))
        {
            // The guild variant as its opener (the guild's own windows, not in this slice) shows it.
            world.EnterLobby();
            // A guild with index 7, whose member list names lord 1001 as master, is set before the
            // popup opens in guild mode.
            GuildSystemManager.instance.SetMyGuildInfo(new GuildInfo { guild_idx = 7, guild_name = "Wolves" },
                new List<GuildCustomMember> { new GuildCustomMember { lordIdx = 1001, userType = GuildUserType.Master } });
            (GUIManager.instance.OpenAndReturnWindow(WindowType.ShopNickNamePopup) as ShopNickNamePopup).UpdateNameChangeMode(true);
            Assert.Equal("Change Guild Name", Label(Popup + "uiTitle"));
            // The guild variant shows a cost of 500 and hides ButtonGroups[0], so GameObject.Find
            // returns null for that path.
            Assert.Equal("500", Label(Popup + "uiNameChangeCost"));
            Assert.Null(GameObject.Find(Popup + "ButtonGroups[0]"));
            // The reply's jewelry of 100 matches 600 rubies less the 500 cost.
            world.server.SetReply("GUILD_NAME", "{\"ERROR\":0,\"lord_info\":{\"jewelry\":100},\"guild_name\":\"Lions\"}");
            LordUserManager.instance.lordUser.cash = 600;
            Input().value = "Lions";
            Tap(Popup + "uiCheckBox");
            // The guild variant has its own OK button, uiGuildOKButton.
            Tap(Popup + "uiGuildOKButton");
            world.RunUntilAnswered();

            // The new name and guild_idx 7 are sent in one request, in that order.
            Assert.Contains("\"guild_name\":\"Lions\",\"guild_idx\":7", world.LastRequest("GUILD_NAME"));
            Assert.Equal("Lions", GuildSystemManager.instance.myGuildInfo.guild_name);
            Assert.Equal("The guild is now called Lions.", Alarm());
            // Its reply closes the guild's mark popup (not this one), which stays open, unchecked.
            Assert.True(GUIManager.instance.IsOpen(WindowType.ShopNickNamePopup));
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void AnUncheckedBoxOrTheSameNameSendsNothingAndATakenNameIsTold()
    {
        using (GameWorld world = new GameWorld(true))
        {
            world.EnterLobby();
            GuildSystemManager.instance.SetMyGuildInfo(new GuildInfo { guild_idx = 7, guild_name = "Wolves" },
                new List<GuildCustomMember> { new GuildCustomMember { lordIdx = 1001, userType = GuildUserType.Master } });
            (GUIManager.instance.OpenAndReturnWindow(WindowType.ShopNickNamePopup) as ShopNickNamePopup).UpdateNameChangeMode(true);
            LordUserManager.instance.lordUser.cash = 600;
            // While the box is unchecked the tap shows no alarm. Once the box is ticked, the
            // unchanged name is refused locally and no GUILD_NAME request goes out.
            Input().value = "Wolves";
            Tap(Popup + "uiGuildOKButton");
            Assert.Null(AlarmManager.instance.current);
            Tap(Popup + "uiCheckBox");
            Tap(Popup + "uiGuildOKButton");
            Assert.Equal("That is already your guild's name.", Alarm());
            Assert.Null(world.LastRequest("GUILD_NAME"));

            // A taken guild name comes back under the nickname error code and shows the same text
            // as a taken nickname.
            world.server.SetReply("GUILD_NAME", "{\"ERROR\":" + Shared.ErrorCodes.ERROR_ALREADY_HAS_NICK + "}");
            Input().value = "Lions";
            // The box ticked earlier still counts, so this tap sends the request, and the guild
            // keeps its old name.
            Tap(Popup + "uiGuildOKButton");
            world.RunUntilAnswered();
            Assert.Equal("That nickname is already taken.", Alarm());
            Assert.Equal("Wolves", GuildSystemManager.instance.myGuildInfo.guild_name);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }
    #endregion

    #region Mastery points
    [Fact]
    public void TheLordMenuBuysABattleMasteryPointAfterItsQuestion()
    {
        using (GameWorld world = InLordMenu())
        {
            Tap("GUI/LordMenuGUI/uiLordMasteryPurchase");
            Assert.Equal("Buy Mastery Points", Label(Mastery + "titleLabel"));
            // Before buying, the price label reads 50 and the count reads 47/50.
            Assert.Equal("50", Label(Mastery + "battleMasteryPriceLabel[0]"));
            Assert.Equal("47/50", Label(Mastery + "battlePurchaseCountLabel[0]"));
            // bt_buy_left_count 2 moves the count label to 48/50, that is 50 less 2. bt_lord_point
            // 5 reaches the lord menu's label.
            world.server.SetReply("SHOP_BUY", "{\"ERROR\":0,\"lord_info\":{\"jewelry\":270,\"bt_lord_point\":5,\"bt_buy_left_count\":2}}");

            Tap(Mastery + "purchaseBattleMasteryButton");
            // The purchase first asks through a message box; only its OK sends the SHOP_BUY.
            Assert.Equal("Buy Battle Mastery Point?", MessageBoxManager.instance.current.messageText);
            Tap("GUI/MessageBoxGUIIcon/uiOKButton");
            world.RunUntilAnswered();

            Assert.Contains("\"shop_code\":\"380002\"", world.LastRequest("SHOP_BUY"));
            Assert.Equal("You bought Battle Mastery Point.", MessageBoxManager.instance.current.messageText);
            Assert.Equal("48/50", Label(Mastery + "battlePurchaseCountLabel[0]"));
            Assert.Equal("Battle mastery points: 5", Label("GUI/LordMenuGUI/uiLordInfoMenu/uiBattlePointLabel"));
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void AMasteryWithNothingLeftIsOffACancelSendsNothingAndTooFewRubiesCloseTheWindow()
    {
        using (GameWorld world = InLordMenu())
        {
            // With no utility points left to buy, the label reads 50/50 and that button opens no
            // question.
            LordUserManager.instance.lordData.enablePurchaseUtilPoint = 0;
            Tap("GUI/LordMenuGUI/uiLordMasteryPurchase");
            Assert.Equal("50/50", Label(Mastery + "utilPurchaseCountLabel[0]"));
            Tap(Mastery + "purchaseUtilMasteryButton");
            Assert.Null(MessageBoxManager.instance.current);
            Tap(Mastery + "purchaseBattleMasteryButton");
            // Cancel closes the question without a request; the null SHOP_BUY check at the end
            // confirms it.
            Tap("GUI/MessageBoxGUIIcon/uiCancelButton");
            Assert.Null(MessageBoxManager.instance.current);

            // At 10 rubies the battle button closes the whole window and raises the alarm instead
            // of asking.
            LordUserManager.instance.lordUser.cash = 10;
            Tap(Mastery + "purchaseBattleMasteryButton");
            Assert.False(GUIManager.instance.IsOpen(WindowType.LordMasteryPurchase));
            Assert.StartsWith("Not enough Rubies.", AlarmManager.instance.current.messageText);
            Assert.Null(world.LastRequest("SHOP_BUY"));
            Assert.Empty(EngineLoop.Exceptions);
        }
    }
    #endregion
}
