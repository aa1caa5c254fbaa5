/*
 * When the module initializes, it passes the inspector-assigned Settings and LanguageMap to
 * LocalizationInterface.Init, which stores them and refreshes the localization sources.
 */
using LorvaTor.InputModule;
using LorvaTor.Localization;

namespace LorvaTor.SaveModule
{
	public class LocalizationModule : BaseModule
	{
		public LorvaTor.Localization.LocalizationSettings Settings;
		public LanguageMap LanguageMap;
		protected override void Initialize()
		{
			LocalizationInterface.Init(Settings, LanguageMap);
		}
		
		public override string GetModuleDescription() {
			return "Module used to instantiate and set certain parameters for localization. ";
		}
	}
}
