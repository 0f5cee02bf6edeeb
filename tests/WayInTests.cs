using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// The way in as the player takes it: taps on the title, the sign-in SDK stand-in, the server
/// stand-in answering from its reply files (the example run's data).
/// </summary>
public class WayInTests
{
    static void Tap(string path)
    {
        // GameObject.Find gives null for an inactive or missing object; the message then names the
        // path that could not be tapped.
        Assert.True(EngineLoop.Tap(GameObject.Find(path)), "nothing to tap at " + path);
        // The frame lets the tap's handlers run before the next step looks at the screen.
        EngineLoop.RunFrame();
    }

    static void Type(string path, string text)
    {
        // The value is set directly, not typed; a path with no active object makes this throw,
        // since Find returns null.
        GameObject.Find(path).GetComponent<UIInput>().value = text;
    }

    static bool RunUntilOpen(WindowType windowType)
    {
        return EngineLoop.RunUntil(() => GUIManager.instance.IsOpen(windowType), 600);
    }

    static string ReplyFile(string cmd)
    {
        // For example "LOGIN_ANDROID" reads replies/LOGIN_ANDROID.json under the directory the
        // tests run from.
        return File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "replies", cmd + ".json"));
    }

    [Fact]
    public void ATapOnTheTitleSignsInAndEntersTheLobbyWithTheLordsData()
    {
        using (GameWorld world = new GameWorld(true))
        {
            Tap("GUI/TitleGUI_CN/uiTouchToStartLabel");

            Assert.True(RunUntilOpen(WindowType.MainLobby));
            Assert.Contains("login", TeldeviaSdk.calls);
            Assert.Contains("\"cert_key\":\"" + TeldeviaSdk.GuestId + "-sign\"", world.LastRequest("CHECK_CERTIFICATION"));
            Assert.Equal(GameSceneType.Lobby, GameApp.instance.gameSceneType);
            Assert.False(GUIManager.instance.IsOpen(WindowType.Title));
            // The nickname comes from the stored reply files and must reach both the lord data and
            // the lobby's label.
            Assert.Equal("Aldric", LordUserManager.instance.lordUser.nickName);
            Assert.Equal("Aldric", GameObject.Find("GUI/MainLobbyGUI/uiLordInfo/uiNickNameLabel").GetComponent<UILabel>().text);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void EachMenuButtonOfTheLobbyOpensAWindow()
    {
        using (GameWorld world = new GameWorld(true))
        {
            world.EnterLobby();
            foreach (MenuButton button in GameObject.Find("GUI/MainLobbyGUI").GetComponentsInChildren<MenuButton>())
            {
                // Before each button, every open window is closed and only the lobby reopened, so
                // each tap starts from the same state.
                foreach (WindowGUI window in GUIManager.instance.GetOpenedWindows())
                    window.CloseWindow();
                GUIManager.instance.OpenWindow(WindowType.MainLobby);
                string before = string.Join(",", GUIManager.instance.GetOpenedWindows());

                Tap("GUI/MainLobbyGUI/" + button.name);
                // Lets any request the button sends get its answer before the open windows are
                // read.
                world.RunUntilAnswered();
                string after = string.Join(",", GUIManager.instance.GetOpenedWindows());
                // The list of open windows must change and must not end up empty.
                Assert.True(after != before && after != "", button.name + " opens nothing");
            }
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void ANewPlayerGivesHisAgeMakesHisAccountAndGoesIn()
    {
        using (GameWorld world = new GameWorld(true))
        {
            // Answering the login with account-not-found sends the flow to the age check and then
            // to account creation.
            world.server.SetReply("LOGIN_ANDROID", "{\"ERROR\":" + Shared.ErrorCodes.ERROR_NOT_FOUND_ACCOUNT + "}");
            Tap("GUI/TitleGUI_CN/uiTouchToStartLabel");
            Assert.True(RunUntilOpen(WindowType.CheckAgeLimit));

            Type("GUI/CheckAgeLimit/birthYearInput", "1990");
            Type("GUI/CheckAgeLimit/birthMonthInput", "5");
            Tap("GUI/CheckAgeLimit/OKButton");
            Tap("GUI/MessageBoxGUIResultAlram/uiOKButton");
            Assert.True(RunUntilOpen(WindowType.CreateAccount));
            // Confirming the adult birth date sends LOG_SHOP_BIRTHDAY.
            Assert.Contains("\"CMD\":\"LOG_SHOP_BIRTHDAY", string.Join(" ", world.server.Requests));

            // Clearing the requests means the check on CREATE_ACCOUNT below only sees what the
            // next tap sends.
            world.server.ClearRequests();
            // With empty inputs the create button raises an alarm and sends no CREATE_ACCOUNT; the
            // alarm is then dismissed.
            Tap("GUI/LoginCreateGUI/_uiIDCreateButton");
            Assert.NotNull(AlarmManager.instance.current);
            Assert.Null(world.LastRequest("CREATE_ACCOUNT"));
            Tap("GUI/MessageBoxGUIResultAlram/uiOKButton");

            // The stored login reply replaces account-not-found, so the login after creation
            // succeeds and the lobby opens.
            world.server.SetReply("LOGIN_ANDROID", ReplyFile("LOGIN_ANDROID"));
            Type("GUI/LoginCreateGUI/IDInput", "guest0001");
            Type("GUI/LoginCreateGUI/nickNameInput", "Brenna");
            Tap("GUI/LoginCreateGUI/_uiIDCreateButton");

            Assert.True(RunUntilOpen(WindowType.MainLobby));
            Assert.Contains("\"nick_name\":\"Brenna\"", world.LastRequest("CREATE_ACCOUNT"));
            Assert.Equal(MovieType.IntroSecondPhase, GUIMovieManager.instance.lastPlayedMovie);
            Assert.False(GUIManager.instance.IsOpen(WindowType.CreateAccount));
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void AKidsAgeGivenAfterADeclinedAdultOneIsNotLoggedAsAdult()
    {
        using (GameWorld world = new GameWorld(true))
        {
            world.server.SetReply("LOGIN_ANDROID", "{\"ERROR\":" + Shared.ErrorCodes.ERROR_NOT_FOUND_ACCOUNT + "}");
            Tap("GUI/TitleGUI_CN/uiTouchToStartLabel");
            Assert.True(RunUntilOpen(WindowType.CheckAgeLimit));
            Type("GUI/CheckAgeLimit/birthYearInput", "1990");
            Type("GUI/CheckAgeLimit/birthMonthInput", "5");
            Tap("GUI/CheckAgeLimit/OKButton");
            // The adult date is declined here; the month stays 5 and only the year is changed to
            // 2018.
            Tap("GUI/MessageBoxGUIResultAlram/uiCancelButton");

            Type("GUI/CheckAgeLimit/birthYearInput", "2018");
            Tap("GUI/CheckAgeLimit/OKButton");
            Tap("GUI/MessageBoxGUIResultAlram/uiOKButton");

            Assert.True(RunUntilOpen(WindowType.CreateAccount));
            // The kid's date, although confirmed, sends no birthday log and leaves the agreement
            // at 0.
            Assert.Null(world.LastRequest("LOG_SHOP_BIRTHDAY"));
            Assert.Equal(0, GameConfig.instance.ageLimitAgreement);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void TheNicknameCanBeShuffledClearedOrTheCreationCancelled()
    {
        using (GameWorld world = new GameWorld(true))
        {
            // Opens account creation directly, with no sign-in before it.
            GUIManager.instance.OpenWindow(WindowType.CreateAccount);
            UIInput nickName = GameObject.Find("GUI/LoginCreateGUI/nickNameInput").GetComponent<UIInput>();

            Tap("GUI/LoginCreateGUI/shuffleNickNameButton");
            Assert.NotEqual(string.Empty, nickName.value);
            // The shuffled nickname must show in the input's label too.
            Assert.Equal(nickName.value, GameObject.Find("GUI/LoginCreateGUI/nickNameInput").GetComponent<UILabel>().text);
            Tap("GUI/LoginCreateGUI/clearNickNameButton");
            Assert.Equal(string.Empty, nickName.value);

            Tap("GUI/LoginCreateGUI/_uiCancelButton");
            Assert.False(GUIManager.instance.IsOpen(WindowType.CreateAccount));
            Assert.True(GUIManager.instance.IsOpen(WindowType.Title));
            // Cancelling goes back to both the title and the login window.
            Assert.True(GUIManager.instance.IsOpen(WindowType.Login));
        }
    }
}
