/*
 * Exercises sign-in, registration, log out, the cloud save and the version check end to end. Each
 * test boots the game on a persistent folder of its own, drives the screens with Run commands
 * (click a screen handler, wait, press a key, print a screen) and Program.Wait, and then reads the
 * state from AsmodeeManager, Configuration and the captured console output m_Out. Booting again on
 * the same folder keeps what the earlier boot saved there, and that is how the automatic sign-in
 * and the second device are tested.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Host;
using LorvaTor.EltaVio;
using UnityEngine;
using Xunit;

public class AccountTests : GameDriver
{
	/// <summary>
	/// Every Boot in the same test reuses this folder, so a second Boot starts from the account and
	/// configuration that the first one saved.
	/// </summary>
	readonly string m_Folder = NewFolder();

	static AsmodeeManager Manager => AsmodeeManager.Instance;

	// Boots on this test's persistent folder up to the main menu.
	void Boot() => Boot(m_Folder);

	/// <summary>
	/// Reads the LoginScreen's private ErrorMessageText object through reflection and reports
	/// whether it is active. If that field is renamed, GetField returns null and the call throws
	/// NullReferenceException, so the test errors out instead of failing an assertion.
	/// </summary>
	static bool LoginErrorShown() =>
		((GameObject)typeof(LoginScreen).GetField("ErrorMessageText", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Program.Find("LoginScreen"))).activeSelf;

	void Register(string aName, string aPassword)
	{
		Run("click MainMenuScreen OnOnlineTriggered", "wait 1", "click LoginScreen OnRegisterButtonTriggered", "wait 1",
			"click RegisterScreen OnUsernameModified " + aName, "click RegisterScreen OnEmailModified " + aName + "@example.com",
			"click RegisterScreen OnPasswordModified " + aPassword, "click RegisterScreen OnPasswordConfirmationModified " + aPassword,
			"click RegisterScreen OnRegisterButtonTriggerd", "wait 1");
	}

	[Fact]
	public void RegisterThenLogInNeedsBothConnectionsThenLogOutClearsIt()
	{
		Boot();
		Assert.False(Manager.IsLoggedIn());
		Register("alice", "secret");
		Assert.True(Manager.IsLoggedIn());
		Run("click MainMenuScreen OnProfileTriggered", "wait 2", "click PlayerProfileScreen OnLogoutButtonTriggered", "wait 2");
		Assert.False(Manager.IsLoggedIn());
		Assert.Null(Manager.ServerConnection.Player);

		Run("click MainMenuScreen OnOnlineTriggered", "wait 1", "click LoginScreen OnUsernameChanged alice",
			"click LoginScreen OnPasswordChanged secret", "click LoginScreen OnLoginButtonTriggered");
		// The state is sampled once per frame, not just at the end. This proves IsLoggedIn never
		// turns true before both the account API and the server connection hold. The Contains
		// check then needs at least one frame in which the account is authenticated but the server
		// is not, which shows that the two connections arrive one after the other.
		var lFrames = new List<(bool Account, bool Server, bool LoggedIn)>();
		for (int i = 0; i < 30; i++)
		{
			Program.Wait(Program.FRAME_TIME);
			lFrames.Add((Manager.RestApi.IsAuthenticated, Manager.ServerConnection.IsLoggedIn, Manager.IsLoggedIn()));
		}
		Assert.All(lFrames, f => Assert.Equal(f.Account && f.Server, f.LoggedIn));
		Assert.Contains(lFrames, f => f.Account && !f.Server);
		Assert.True(Manager.IsLoggedIn());
		Assert.False(Shown(EScreen.LoginScreen));
		Assert.Equal("alice", Manager.ServerConnection.Player.DowPlayer.name);
		Assert.Equal("alice", Configuration.LoginParams.Username);
		Assert.DoesNotContain("Exception", m_Out.ToString());

		// The next start signs in by itself; after a log out it does not.
		Boot();
		Assert.True(Manager.IsLoggedIn());
		Run("click MainMenuScreen OnProfileTriggered", "wait 2", "click PlayerProfileScreen OnLogoutButtonTriggered", "wait 2");
		Assert.False(Manager.IsLoggedIn());
		Assert.False(Manager.RestApi.IsAuthenticated);
		Assert.Equal("", OneSignal.Tags["user_tag"]);
		Boot();
		Assert.False(Manager.IsLoggedIn());
	}

	[Fact]
	public void WrongPasswordFailsOnceAndTheFormSentWithTabAndEnterShowsTheError()
	{
		Boot();
		Register("bob", "secret");
		Manager.Logout();
		int lSuccesses = 0, lFailures = 0;
		Manager.Login("", "bob", "wrong", () => lSuccesses++, e => lFailures++);
		// Waits one second past the time limit, so the wrong password has had time to end as
		// exactly one failure callback and no success.
		Program.Wait(Manager.TimeOutDelay + 1);
		Assert.Equal((0, 1), (lSuccesses, lFailures));
		Assert.False(Manager.IsLoggedIn());

		// Sent twice at once, the login succeeds; a later one is not failed by the first one's time limit.
		Manager.Login("", "bob", "secret");
		Manager.Login("", "bob", "secret");
		Program.Wait(1);
		Manager.Logout();
		// Timing example with a TimeOutDelay of 10: the two logins above start at 0, so their
		// limits end at 10. The log out comes at 1, and this wait reaches 9.95. The next login
		// therefore starts just before those old limits run out, and the wait of 2 after it
		// crosses them. The final (1, 1) shows that the old limits did not fail the new login.
		Program.Wait(Manager.TimeOutDelay - 1.05f);
		Manager.Login("", "bob", "secret", () => lSuccesses++, e => lFailures++);
		Program.Wait(2);
		Assert.Equal((1, 1), (lSuccesses, lFailures));
		Assert.True(Manager.IsLoggedIn());
		Manager.Logout();

		// Tab walks the fields and wraps; Enter presses the login button.
		Run("click MainMenuScreen OnOnlineTriggered", "wait 1");
		var lSelected = new List<string>();
		for (int i = 0; i < 3; i++)
		{
			Run("key Tab");
			lSelected.Add(UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject.name);
		}
		Assert.Equal(new[] { "UsernameInputField", "PasswordInputField", "UsernameInputField" }, lSelected);
		// Username bob with the wrong password, sent with Return instead of the button: the screen
		// must stay on login with its error showing.
		Run("click LoginScreen OnUsernameChanged bob", "click LoginScreen OnPasswordChanged wrong", "key Return", "wait 1");
		Assert.True(Shown(EScreen.LoginScreen));
		Assert.True(LoginErrorShown());
		Assert.False(Manager.IsLoggedIn());
		Assert.DoesNotContain("Exception", m_Out.ToString());
	}

	[Fact]
	public void EmptyUsernameShowsTheErrorAndSignsNobodyIn()
	{
		Boot();
		Run("click MainMenuScreen OnOnlineTriggered", "wait 1");
		Assert.False(LoginErrorShown());
		// Only the password is filled in and the username is left empty.
		Run("click LoginScreen OnPasswordChanged secret", "click LoginScreen OnLoginButtonTriggered", "wait 1");
		Assert.True(LoginErrorShown());
		Assert.False(Manager.RestApi.IsAuthenticated);
		Assert.False(Manager.IsLoggedIn());
	}

	[Fact]
	public void TheProfileSavedToTheCloudComesBackOnAnotherDevice()
	{
		Boot();
		Register("carol", "secret");
		Configuration.Profile.GamesWon = 3;
		Configuration.Profile.LastSaveTime = 5;
		// The argument true is the variant this test expects to reach the cloud; the wait that
		// follows gives the save a frame to go out before the second device boots.
		OnitamaApplicationManager.Instance.SaveGameConfiguration(true);
		Run("wait 1");

		// Another device: the same account signs in by itself, on a configuration of its own.
		string lOther = NewFolder();
		// Only accounts.json is copied, so the second boot has the stored account but a fresh
		// configuration, and GamesWon can be 3 only if the profile came back from the server.
		System.IO.File.Copy(System.IO.Path.Combine(m_Folder, "accounts.json"), System.IO.Path.Combine(lOther, "accounts.json"));
		Boot(lOther);
		Run("wait 2");
		Assert.True(Manager.IsLoggedIn());
		Assert.Equal(3, Configuration.Profile.GamesWon);
	}

	[Fact]
	public void ANewerPublishedVersionStopsTheOnlineButtonWithTheUpdatePopup()
	{
		Boot();
		Register("dave", "secret");
		PingAnswer.VersionFile = System.IO.Path.Combine(m_Folder, "latest_version.txt");
		// The stub's Application.version is "1.0", so a published "1.1" counts as newer; "show
		// GenericPopup" prints the popup's title into m_Out.
		System.IO.File.WriteAllText(PingAnswer.VersionFile, "1.1");
		Run("click MainMenuScreen OnOnlineTriggered", "wait 2", "show GenericPopup");
		Assert.Contains("Title: ErrorMsg/UpdateRequired", m_Out.ToString());
		Assert.False(Shown(EScreen.ServerBrowserScreen));
	}

	[Fact]
	public void RegisterFormMistakesShowTheirErrorsAndKeepTheButtonDisabled()
	{
		Boot();
		// The email has no @ and the confirmation "secrets" differs from "secret"; "show
		// RegisterScreen" prints each panel and the button state for the checks below.
		Run("click MainMenuScreen OnOnlineTriggered", "wait 1", "click LoginScreen OnRegisterButtonTriggered", "wait 1",
			"click RegisterScreen OnUsernameModified erin", "click RegisterScreen OnEmailModified not-an-email",
			"click RegisterScreen OnPasswordModified secret", "click RegisterScreen OnPasswordConfirmationModified secrets", "show RegisterScreen");
		Assert.Contains("EmailErrorPanel: ErrorMsg/InvalidEmailMsg", m_Out.ToString());
		Assert.Contains("ConfirmPasswordErrorPanel: ErrorMsg/PasswordNotSameMsg", m_Out.ToString());
		Assert.Contains("RegisterButton: disabled", m_Out.ToString());
		Assert.DoesNotContain("Exception", m_Out.ToString());
	}
}
