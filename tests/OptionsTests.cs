/*
 * Drives the option, language and debug screens through scripted clicks. Each test checks that a
 * change reaches both the live subsystem and the saved configuration. It then boots again on the
 * folder the first boot returned, to show the value is read back. Each test ends by checking the
 * captured output for any exception text.
 */
using System;
using Host;
using LorvaTor.Localization;
using Xunit;

public class OptionsTests : GameDriver
{

	[Fact]
	public void MusicVolumeIsAppliedAndReadBackAfterARestart()
	{
		string lFolder = Boot();
		// The slider value 0.25 must appear as the Music category volume once the screen closes.
		Run("click OptionScreen OpenOptionScreen", "wait 1", "click OptionScreen OnMusicValueChanged 0.25", "click OptionScreen CloseOptionScreen", "wait 1");
		Assert.Equal(0.25f, AudioController.GetCategoryVolume("Music"));

		// A new process starts at full volume.
		AudioController.SetCategoryVolume("Music", 1f);
		// The 1f set just above is overwritten only if the saved 0.25 is loaded, so passing shows
		// the value came from the configuration in lFolder and not from leftover state.
		Boot(lFolder);
		Assert.Equal(0.25f, AudioController.GetCategoryVolume("Music"));
		Assert.Equal(0.25f, Configuration.Settings.MusicVolumePercentage);
		Assert.DoesNotContain("Exception", m_Out.ToString());
	}

	[Fact]
	public void LanguageChangesTheLocalizationAndTheSavedSetting()
	{
		string lFolder = Boot();
		Run("click LanguageSelectionDropdown OnLanguageSelected German");
		Assert.Equal("German", LocalizationInterface.Language);
		Assert.Equal("German", Configuration.Settings.Language);

		// Resetting the language to English before rebooting means German can only come back from
		// the saved setting.
		I2.Loc.LocalizationManager.CurrentLanguage = "English";
		Boot(lFolder);
		Assert.Equal("German", LocalizationInterface.Language);
		Assert.DoesNotContain("Exception", m_Out.ToString());
	}

	[Fact]
	public void ADebugTriggerOnTheDebugScreenRunsItsMethod()
	{
		string lFolder = Boot();
		// A non-default 0.5 is saved first so that clearing the configuration has something
		// visible to undo; the asserts below expect the 1f it resets to.
		Configuration.Settings.MusicVolumePercentage = 0.5f;
		OnitamaApplicationManager.Instance.SaveGameConfiguration();

		// The categories wrap: left of the first one is "Settings", which lists "Clear configuration".
		Run("click DebugScreen OnDebugButtonTriggered", "click DebugScreen OnLeftCategoryButtonTriggered");
		Assert.Equal("Clear configuration", Program.Find("DebugTriggerElement#1").GetComponentInChildren<TMPro.TextMeshProUGUI>().text);
		Run("click DebugTriggerElement#1 OnDebugElementTrigger");

		Assert.Equal(1f, Configuration.Settings.MusicVolumePercentage);
		// The reboot confirms the cleared value was written to the folder, not just changed in
		// memory.
		Boot(lFolder);
		Assert.Equal(1f, Configuration.Settings.MusicVolumePercentage);
		Assert.DoesNotContain("Exception", m_Out.ToString());
	}
}
