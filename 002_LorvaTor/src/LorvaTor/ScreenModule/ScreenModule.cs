/*
 * A module that, when initialized, can instantiate a scene manager prefab and hand it the scene
 * map. Once initiation completes, it starts the screen manager, which shows the transition screen
 * and hooks up the back button.
 */
using UnityEngine;

namespace LorvaTor.ScreenModule
{
  public class ScreenModule : BaseModule
  {
    #region Fields

    public bool UseSceneManager;
    public GameObject SceneManager;
    public SceneMap SceneMap;

    #endregion Fields

    #region Private methods

    protected override void Initialize()
    {
      base.Initialize();

      // Needs both the flag and a prefab; the instance is parented under the module's parent
      // object before it is initialized.
      if (UseSceneManager && SceneManager != null)
      {
        SceneManager scn = Object.Instantiate(SceneManager).GetComponent<SceneManager>();
        scn.transform.SetParent(_ParentObject.transform);
        scn.Initialize(SceneMap);
      }
    }

    #endregion Private methods

    #region Public methods

    public override string GetModuleDescription()
    {
      return "Manage screens layering, and Scene transitions. ";
    }

    public override void OnInitiationCompleted()
    {
      // Needs the screen manager's Awake to have built the layer holders, since Initialize shows a
      // screen.
      ScreenManager.Instance.Initialize();
    }

    #endregion Public methods
  }
}
