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

	static List<EScreen> Screens() => Program.ShownScreens().Select(s => s.ScreenEnumValue).ToList();

	[Fact]
	public void FirstBootOffersTheTutorialThenTheMainMenu()
	{
		string lFolder = BootWith();
		Assert.Contains(EScreen.GenericPopup, Screens());
		Assert.DoesNotContain(EScreen.MainMenuScreen, Screens());
		Assert.True(File.Exists(Path.Combine(lFolder, "OnitamaConfiguration.json")));

		Program.Run("click GenericPopup DefaultNoButton");
		Program.Run("wait 2");
		Assert.Contains(EScreen.MainMenuScreen, Screens());
		Assert.Contains(EScreen.SettingsChatScreen, Screens());
		Assert.DoesNotContain("Exception", m_Out.ToString());
	}

	[Fact]
	public void LaterBootGoesToTheMainMenu()
	{
		BootWith("{\"Settings\": {\"BootCount\": 1, \"Language\": \"French\"}}");
		Assert.Equal(1, Configuration.Settings.BootCount);
		Assert.Equal("French", LorvaTor.Localization.LocalizationInterface.Language);
		Assert.Contains(EScreen.MainMenuScreen, Screens());
		Assert.Contains(EScreen.SettingsChatScreen, Screens());
		Assert.DoesNotContain(EScreen.GenericPopup, Screens());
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
		Newtonsoft.Json.Linq.JObject.Parse(File.ReadAllText(Path.Combine(lFolder, "OnitamaConfiguration.json")));
		Assert.DoesNotContain("Exception", m_Out.ToString());
	}
}
