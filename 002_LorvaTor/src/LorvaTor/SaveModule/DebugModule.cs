namespace LorvaTor.SaveModule
{
    using ScreenModule;

    /// <summary>
    /// DebugModule
    /// </summary>
    public class DebugModule : BaseModule
    {
        #region Public Fields

        /// <summary>
        /// Should FPS Counter be active when the game gets loaded
        /// </summary>
        public bool FPSCounterActiveOnLaunch;

        #endregion

        #region Protected Methods

        /// <summary>
        /// Initialize Module
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Return Module Description
        /// </summary>
        public override string GetModuleDescription()
        {
            // Returned text is a fixed description of this module.
            return "Debug Screen that allows for custom cheats to be implemented in game. Also allows to see game FPS. ";
        }

        /// <summary>
        /// Show Debug Screen on initation
        /// </summary>
        public override void OnInitiationCompleted()
        {
            // The screen is shown as soon as initiation completes, and the cast assumes the screen
            // manager returns a DebugScreen for this entry; otherwise the next line throws.
            DebugScreen lDebugScreen = ScreenManager.Instance.ShowScreen( EScreen.DebugScreen, null ) as DebugScreen;
            // Applies the launch setting once; later changes go through the toggle cheat.
            lDebugScreen.SetFPSBaseToggle( FPSCounterActiveOnLaunch );
        }

        #endregion
    }
}
