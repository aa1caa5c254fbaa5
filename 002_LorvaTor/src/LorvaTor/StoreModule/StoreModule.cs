/*
 * A module whose own initialization only runs the base step; once initiation completes, it tells
 * the store manager to initialize the store.
 */
using UnityEngine;

namespace LorvaTor.StoreModule
{
  public class StoreModule : BaseModule
  {
    public bool UseEncryption;
    ///----------------------------------------------------------------------------------

    protected override void Initialize()
    {
      base.Initialize();
    }

    ///----------------------------------------------------------------------------------

    public override string GetModuleDescription()
    {
      return "Handles everything regarding serialization on device and PC. Allows creation of custom serializable classes. ";
    }

    ///----------------------------------------------------------------------------------

    public override void OnInitiationCompleted()
    {
      // Store setup happens here, after initiation completes, rather than in Initialize.
      StoreManager.Instance.InitializeStore();
    }
  }
}
