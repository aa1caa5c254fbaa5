/*
 * Boots the game on a new folder that holds either no configuration or a given
 * OnitamaConfiguration.json. It checks that a first boot offers the tutorial popup and that a
 * later boot goes straight to the main menu. It also checks that an old or unreadable LocalSave is
 * dropped while the rewritten file stays valid JSON.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Host;
using Xunit;

public class BootTests : GameDriver
{
	// Boots on a fresh persistent folder holding aConfiguration (when given) and runs the first 5 seconds.
	string BootWith(string aConfiguration = null)
	{
		string lFolder = NewFolder();
		if (aConfiguration != null)
			File.WriteAllText(Path.Combine(lFolder, "OnitamaConfiguration.json"), aConfiguration);
		return Boot(lFolder, false);
	}

	[Fact]
	public void FirstBootOffersTheTutorialThenTheMainMenu()
	{
		string lFolder = BootWith();
		Assert.True(Shown(EScreen.GenericPopup));
		Assert.False(Shown(EScreen.MainMenuScreen));
		Assert.True(File.Exists(Path.Combine(lFolder, "OnitamaConfiguration.json")));

		Run("click GenericPopup DefaultNoButton", "wait 2");
		Assert.True(Shown(EScreen.MainMenuScreen));
		Assert.True(Shown(EScreen.SettingsChatScreen));
		Assert.DoesNotContain("Exception", m_Out.ToString());
	}

	[Fact]
	public void LaterBootGoesToTheMainMenu()
	{
		BootWith("{\"Settings\": {\"BootCount\": 1}}");
		Assert.Equal(1, Configuration.Settings.BootCount);
		Assert.True(Shown(EScreen.MainMenuScreen));
		Assert.True(Shown(EScreen.SettingsChatScreen));
		Assert.False(Shown(EScreen.GenericPopup));
		Assert.DoesNotContain("Exception", m_Out.ToString());
	}

	[Theory]
	[InlineData("{\"Settings\": {\"BootCount\": 1}, \"LocalSave\": {\"Version\": \"0.1\"}}", 1)]
	[InlineData("{\"Settings\": {\"BootCount\": 1}, \"LocalSave\": {\"Version\": ", 0)]
	public void OldOrCorruptSaveIsDropped(string aConfiguration, int aBootCount)
	{
		string lFolder = BootWith(aConfiguration);
		Assert.Null(Configuration.LocalSave);
		Assert.Equal(aBootCount, Configuration.Settings.BootCount);
		// JObject.Parse throws on invalid JSON, so the test fails if the file written back is not
		// well formed.
		Newtonsoft.Json.Linq.JObject.Parse(File.ReadAllText(Path.Combine(lFolder, "OnitamaConfiguration.json")));
		Assert.DoesNotContain("Exception", m_Out.ToString());
	}
}
