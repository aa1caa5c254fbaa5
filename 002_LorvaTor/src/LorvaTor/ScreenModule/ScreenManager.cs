/*
 * Instantiates the screen prefabs listed in a ScreenMap, parents each one under a holder object
 * for its layer, and tracks them both by screen value and in the order they were shown. ShowScreen
 * derives a canvas sorting order, a z offset and a camera depth from how many screens already sit
 * in the same layer, so later screens draw on top. ChangeScreen runs a coroutine that snapshots
 * the outgoing screen through the TransitionScreen, swaps the screens behind a blocker and plays a
 * transition. While that runs, m_IsInTransition blocks further changes and back-button handling
 * until the transition callback clears it. Awake builds the layer holders, and Initialize must
 * follow it, since Initialize creates the TransitionScreen and subscribes to the back-button
 * event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LorvaTor.InputModule;
using UnityEngine;

namespace LorvaTor.ScreenModule
{
  public class ScreenManager : MonoSingleton<ScreenManager>
  {
    #region Properties

    /// <summary>
    /// Screens that HideAllScreens leaves in place unless its override list names them or contains
    /// EScreen.Count.
    /// </summary>
    [SerializeField] private List<EScreen> AlwaysShowedScreens = new List<EScreen>();
    /// <summary>
    /// Holds one holder per layer, indexed by (int)EScreenLayer, so the layer values must run from
    /// zero in declaration order with Count last.
    /// </summary>
    private readonly List<Transform> m_LayerParent = new List<Transform>();
    /// <summary>
    /// Holds every live instance per screen value; a value can have several instances, and lookups
    /// by value use the first one. Lists stay in the dictionary after they empty, so a key can
    /// exist with no screen shown.
    /// </summary>
    private readonly Dictionary<EScreen, List<BaseScreen>> m_ScreenShown = new Dictionary<EScreen, List<BaseScreen>>();
    /// <summary>
    /// Lists all live instances in the order they were shown; it drives back-button order, the
    /// per-layer counts and the analytics source.
    /// </summary>
    private readonly List<BaseScreen> m_ShowedScreensOrder = new List<BaseScreen>();
    private const float X_LAYER_OFFSET = 1000f;
    public TransitionScreen Transition { get; private set; }
    public bool IsInitialized { get; private set; }
    public ScreenMap ScreenMap;
    /// <summary>
    /// Set by ChangeScreen and cleared only in the transition's completion callback.
    /// </summary>
    private bool m_IsInTransition;

    #endregion Properties

    #region Unity

    /// <summary>
    /// Gets a screen value pushed when a screen is hidden with history on, and always when
    /// ChangeScreen swaps out a popup; GetLastShowedScreenFromStack pops it.
    /// </summary>
    private Stack<EScreen> m_ScreenHistory = new Stack<EScreen>();

    protected override void Awake()
    {
      base.Awake();
      // The layer holders must exist before any ShowScreen call, because ShowScreen parents
      // screens under them.
      CreateLayerHierarchy();
    }

    #endregion Unity

    #region Public methods

    private void OnDestroy()
    {
      base.OnDestroy();

      // Unsubscribes only when Initialize ran, since that is where the handler was added, and only
      // if the input manager still exists during teardown.
      if (InputManager.IsInstantiated && IsInitialized)
      {
        InputManager.Instance.OnAndroidBackButtonClick -= OnBackButtonPressed;
      }
    }

    public void Initialize()
    {
      // The transition screen is shown once here and kept for every later ChangeScreen.
      Transition = ShowScreen(EScreen.TransitionScreen) as TransitionScreen;

      InputManager.Instance.OnAndroidBackButtonClick += OnBackButtonPressed;

      IsInitialized = true;
    }

    /// <summary>
    /// Walks the layers from highest to lowest and, within each, the screens from newest to oldest.
    /// The first active screen that either blocks back transitions or reports that it handled the
    /// press ends the walk. PreventBackButtonTransition short-circuits the check, so that screen's
    /// OnBackButtonClick is not called.
    /// </summary>
    private void OnBackButtonPressed()
    {
      if (m_IsInTransition)
      {
        return;
      }

      // Count is in this list too, but no shown screen is mapped to it, so it adds nothing.
      List<EScreenLayer> layers = Enum.GetValues(typeof(EScreenLayer)).Cast<EScreenLayer>().ToList();

      layers.Reverse();

      for (int i = 0; i < layers.Count; i++)
      {
        List<BaseScreen> screensLayer = GetShowedScreensByLayer(layers[i]);

        // Newest first, since the list follows show order.
        screensLayer.Reverse();

        for (int j = 0; j < screensLayer.Count; j++)
        {
          // Skips inactive screens, such as popups that ChangeScreen switched off.
          if (!screensLayer[j].gameObject.activeSelf)
          {
            continue;
          }

          if (screensLayer[j].PreventBackButtonTransition || screensLayer[j].OnBackButtonClick())
          {
            return;
          }
        }
      }
    }

    /// <summary>
    /// Filters m_ShowedScreensOrder by the layer recorded in the ScreenMap and keeps show order.
    /// </summary>
    private List<BaseScreen> GetShowedScreensByLayer(EScreenLayer aLayer)
    {
      List<BaseScreen> retVal = new List<BaseScreen>();

      foreach (BaseScreen s in m_ShowedScreensOrder)
      {
        if (ScreenMap.GetScreenElement(s.ScreenEnumValue).ScreenLayer == aLayer)
        {
          retVal.Add(s);
        }
      }

      return retVal;
    }

    #endregion Public methods

    #region Private methods

    /// <summary>
    /// Creates one empty child per layer, spaced 1000 units apart on x (1000, 2000, 3000, …), so
    /// the contents of different layers don't overlap in world space.
    /// </summary>
    private void CreateLayerHierarchy()
    {
      float offsetX = X_LAYER_OFFSET;

      foreach (EScreenLayer screenLayer in Enum.GetValues(typeof(EScreenLayer)))
      {
        if (screenLayer == EScreenLayer.Count)
        {
          continue;
        }

        GameObject layerObject = new GameObject();
        layerObject.name = screenLayer.ToString();
        Transform tr = layerObject.transform;
        tr.SetParent(transform);
        // Uses world position, so the spacing holds wherever the manager itself sits.
        tr.position = new Vector3(offsetX, 0f, 0f);
        tr.localRotation = Quaternion.identity;
        tr.localScale = Vector3.one;
        offsetX += X_LAYER_OFFSET;

        m_LayerParent.Add(tr);
      }
    }

    public void ShowScreenIfNotShowed(EScreen aScreen, object aInitInfo = null)
    {
      if (!IsScreenShown(aScreen))
      {
        ShowScreen(aScreen, aInitInfo);
      }
    }

    /// <summary>
    /// Returns null for EScreen.Count, which is what ShowLastScreen passes when the history is
    /// empty, and when the prefab has no BaseScreen.
    /// </summary>
    public BaseScreen ShowScreen(EScreen aScreen, object aInitInfo = null)
    {
      if (aScreen == EScreen.Count)
      {
        return null;
      }

      ScreenElement screenInfo = ScreenMap.GetScreenElement(aScreen);
      GameObject go = Instantiate(screenInfo.ScreenObj);
      BaseScreen screen = go.GetComponent<BaseScreen>();

      if (screen == null)
      {
        Debug.LogError("The screen " + aScreen + " has not BaseScreen component. All Screen scripts should inherit BaseScreen.");

        return screen;
      }

      screen.ScreenEnumValue = aScreen;
      

      // Reports the new screen with its source: "button_from_" plus the last shown screen, or
      // "base_flow" when no screen is shown.
      AsmodeeNet.Foundation.CoreApplication.Instance.AnalyticsManager.SetCurrentScreen(
        aScreen.ToString(),
        (m_ShowedScreensOrder.Count > 0 ? $"button_from_{m_ShowedScreensOrder.Last().ScreenEnumValue.ToString()}" : "base_flow"),
        null
      );

      screen.transform.SetParent(m_LayerParent[(int)screenInfo.ScreenLayer]);
      screen.transform.localPosition = Vector3.zero;
      screen.transform.localRotation = Quaternion.identity;
      screen.transform.localScale = Vector3.one;

      Canvas canvas = screen.GetComponentInChildren<Canvas>();
      // childCount already includes this screen after SetParent, so the first screen in a layer
      // gets order 1, the second gets 2, and so on.
      canvas.sortingOrder = m_LayerParent[(int)screenInfo.ScreenLayer].childCount;

      screen.InitInfo(aInitInfo);

      //Setting camera depth so all the new cameras in screens render correctly
      Camera cam = screen.GetComponentInChildren<Camera>();
      bool hudScreenVisibleInLayer = false;

      // Counts the screens already in this layer, before this one is registered. Example: two
      // screens already shown there, one of them the HUD, give 2 × 0.1 + 0.1 = 0.3, so this screen
      // sits at z -30 and, on layer index 2, its camera depth is 2.3.
      float layerModifierBecauseOfHud = GetScreensInLayerCount(screenInfo.ScreenLayer, ref hudScreenVisibleInLayer) * 0.1f + (hudScreenVisibleInLayer ? 0.1f : 0f);

      screen.transform.localPosition = new Vector3(0, 0, layerModifierBecauseOfHud * -100);

      if (cam != null)
      {
        UnityEngine.UI.CanvasScaler canvasScaler = screen.GetComponentInChildren<UnityEngine.UI.CanvasScaler>();
        // aspect is width over height, so 0.5 or less means a tall portrait display (1080×2400
        // gives 0.45). Such screens match width (0), and all others match height (1).
        if (canvasScaler && cam.aspect <= 0.5f)
        {
          canvasScaler.matchWidthOrHeight = 0;
        }
        else if (canvasScaler)
        {
          canvasScaler.matchWidthOrHeight = 1;
        }

        // The layer index sets the integer part of the depth, so a higher layer renders after
        // every lower one as long as the fractional part stays below 1.
        cam.depth = (int)screenInfo.ScreenLayer + layerModifierBecauseOfHud;
      }
      else
      {
        Debug.LogError("No camera found in screen. You screen may not be visible");
      }

      if (!m_ScreenShown.ContainsKey(aScreen))
      {
        m_ScreenShown.Add(aScreen, new List<BaseScreen>());
      }

      // The screen is registered before its object is activated.
      m_ShowedScreensOrder.Add(screen);
      m_ScreenShown[aScreen].Add(screen);

      go.SetActive(true);

      return screen;
    }

    /// <summary>
    /// Counts the shown screens in the given layer and sets the flag when one of them is the HUD.
    /// The flag is only ever set to true here, so callers pass it in as false.
    /// </summary>
    private int GetScreensInLayerCount(EScreenLayer aLayer, ref bool aHudScreenVisibleInLayer)
    {
      int count = 0;

      foreach (BaseScreen s in m_ShowedScreensOrder)
      {
        if (ScreenMap.GetScreenElement(s.ScreenEnumValue).ScreenLayer == aLayer)
        {
          if (s.ScreenEnumValue == EScreen.HUDScreen)
          {
            aHudScreenVisibleInLayer = true;
          }

          count++;
        }
      }

      return count;
    }

    public BaseScreen ShowLastScreen()
    {
      return ShowScreen(GetLastShowedScreenFromStack());
    }

    /// <summary>
    /// Pops the entry, so each history value is used once; when the stack is empty it logs an error
    /// and returns EScreen.Count.
    /// </summary>
    public EScreen GetLastShowedScreenFromStack()
    {
      if (m_ScreenHistory.Count == 0)
      {
        Debug.LogError("GetLastShowedScreenFromStack() Called with no screen in history");

        return EScreen.Count;
      }

      return m_ScreenHistory.Pop();
    }

    public void ClearScreenHistory()
    {
      m_ScreenHistory.Clear();
    }

    /// <summary>
    /// Destroys one instance of a screen, the given script or else the first registered one, and
    /// removes it from both registries. This method never hides the debug screen.
    /// </summary>
    public void HideScreen(EScreen aScreen, bool aAddToHistory = false, BaseScreen aScreenScript = null)
    {
      if (aScreen == EScreen.DebugScreen)
      {
        return;
      }

      // The indexer needs the key to exist, so the screen must have been shown at least once.
      List<BaseScreen> activeScreens = m_ScreenShown[aScreen];

      if (activeScreens.Count == 0)
      {
        Debug.LogWarning("Trying to Hide a screen not shown");

        return;
      }

      if (aAddToHistory)
      {
        // Pushed before the destroy, so the value is recorded even though the instance goes away.
        m_ScreenHistory.Push(aScreen);
      }

      BaseScreen screen = (aScreenScript == null) ? activeScreens[0] : aScreenScript;
      Destroy(screen.gameObject);

      m_ScreenShown[aScreen].Remove(screen);
      m_ShowedScreensOrder.Remove(screen);
    }

    /// <summary>
    /// Finds which screen value owns the instance and hides that exact instance.
    /// </summary>
    public void HideScreen(BaseScreen aScreenScript, bool aAddToHistory = false)
    {
      foreach (KeyValuePair<EScreen, List<BaseScreen>> screens in m_ScreenShown)
      {
        if (!screens.Value.Contains(aScreenScript))
        {
          continue;
        }

        HideScreen(screens.Key, aAddToHistory, aScreenScript);

        return;
      }

      Debug.LogWarning("Trying to Hide a screen not shown");
    }

    /// <summary>
    /// Hides every instance except those in aDoNotHideScreens and AlwaysShowedScreens. An exception
    /// is overruled when aOveruleScreenExceptions names that screen, and every exception is
    /// overruled when it contains EScreen.Count.
    /// </summary>
    public void HideAllScreens(List<EScreen> aOveruleScreenExceptions = null, List<EScreen> aDoNotHideScreens = null)
    {
      if (aDoNotHideScreens == null)
      {
        aDoNotHideScreens = new List<EScreen>();
      }

      List<EScreen> screensToNotHide = new List<EScreen>();
      screensToNotHide.AddRange(aDoNotHideScreens);
      screensToNotHide.AddRange(AlwaysShowedScreens);

      foreach (KeyValuePair<EScreen, List<BaseScreen>> screens in m_ScreenShown)
      {
        // Not hide exceptions
        if (screensToNotHide.Contains(screens.Key))
        {
          if (aOveruleScreenExceptions == null || (!aOveruleScreenExceptions.Contains(EScreen.Count) && !aOveruleScreenExceptions.Contains(screens.Key)))
          {
            continue;
          }
        }

        // Runs backwards because each hide removes the instance from this same list.
        for (int i = screens.Value.Count - 1; i >= 0; i--)
        {
          HideScreenIfShowed(screens.Key, false, screens.Value[i]);
        }
      }
    }

    public void HideScreenIfShowed(EScreen aScreen, bool aAddToHistory = false, BaseScreen aScreenScript = null)
    {
      if (IsScreenShown(aScreen))
      {
        HideScreen(aScreen, aAddToHistory, aScreenScript);
      }
    }

    /// <summary>
    /// Works like HideScreen(BaseScreen) but ignores an unregistered instance without logging a
    /// warning.
    /// </summary>
    public void HideScreenIfShowed(BaseScreen aScreenScript, bool aAddToHistory = false)
    {
      foreach (KeyValuePair<EScreen, List<BaseScreen>> screens in m_ScreenShown)
      {
        if (!screens.Value.Contains(aScreenScript))
        {
          continue;
        }

        HideScreenIfShowed(screens.Key, aAddToHistory, aScreenScript);

        return;
      }
    }

    /// <summary>
    /// Returns false and does nothing when the screen to hide is not shown: the change needs it.
    /// </summary>
    public bool ChangeScreen
    (
      EScreen aScreenToShow,
      EScreen aScreenToHide,
      EScreenTransition aTransition = EScreenTransition.MenuScreenTransition,
      bool aAddToHistory = true,
      Action aOnTransitionDone = null,
      object aInitInfo = null
    )
    {
      BaseScreen screenToHide = GetScreen(aScreenToHide);
      return screenToHide != null && ChangeScreen(aScreenToShow, screenToHide, aTransition, aAddToHistory, aOnTransitionDone, aInitInfo);
    }

    /// <summary>
    /// Returns false and does nothing while another change is running. Otherwise it starts the swap
    /// coroutine and returns true at once, before the transition finishes.
    /// </summary>
    public bool ChangeScreen
    (
      EScreen aScreenToShow,
      BaseScreen aScreenToHide,
      EScreenTransition aTransition = EScreenTransition.MenuScreenTransition,
      bool aAddToHistory = true,
      Action aOnTransitionDone = null,
      object aInitInfo = null
    )
    {
      if (m_IsInTransition)
      {
        return false;
      }

      m_IsInTransition = true;

      StartCoroutine(ChangeScreenCoroutine(aScreenToShow, aScreenToHide, aTransition, aAddToHistory, aOnTransitionDone, aInitInfo));
      return true;
    }

    private System.Collections.IEnumerator ChangeScreenCoroutine
    (
      EScreen aScreenToShow,
      BaseScreen aScreenToHide,
      EScreenTransition aTransition,
      bool aAddToHistory,
      Action aOnTransitionDone = null,
      object aInitInfo = null
    )
    {
      // The blocker stays up until the transition's completion callback.
      Transition.ShowBlocker();

      BackgroundScreen backgroundScreen = GetScreen(EScreen.BackgroundScreen) as BackgroundScreen;
      if (backgroundScreen)
      {
        // Points the background canvas at the outgoing screen's camera, so the background is part
        // of the snapshot taken below.
        backgroundScreen.Canvas.worldCamera = aScreenToHide.GetComponentInChildren<Camera>();
      }

      BaseScreen SettingsChat = GetScreen(EScreen.SettingsChatScreen);
      float OldDepth = 0;
      if (SettingsChat)
      {
        Camera SettingsChatCam = SettingsChat.GetComponentInChildren<Camera>();

        OldDepth = SettingsChatCam.depth;

        // Lifts the settings chat camera just above the transition camera so it stays visible over
        // the transition; the completion callback restores its old depth.
        SettingsChatCam.depth = Transition.GetComponentInChildren<Camera>().depth + 0.1f;
      }

      Transition.RenderScreenToSprite(aScreenToHide.GetComponentInChildren<Camera>());

      // Waits one frame so the snapshot render finishes before the sprite is shown over the swap.
      yield return null;

      Transition.ScreenSprite.gameObject.SetActive(true);

      // A screen that is already shown is reactivated instead of instantiated, and aInitInfo is
      // not passed to it.
      if (IsScreenShown(aScreenToShow))
      {
        GetScreen(aScreenToShow).gameObject.SetActive(true);
      }
      else
      {
        ShowScreen(aScreenToShow, aInitInfo);
      }

      if (backgroundScreen)
      {
        backgroundScreen.Canvas.worldCamera = backgroundScreen.InitCamera;
      }

      ScreenElement screenToHideInfo = ScreenMap.GetScreenElement(aScreenToHide.ScreenEnumValue);

      // Popups are only deactivated, and they are always pushed to history whatever aAddToHistory
      // says, so they can be reactivated later. Screens on other layers are destroyed through
      // HideScreen.
      if (screenToHideInfo.ScreenLayer == EScreenLayer.Popup)
      {
        aScreenToHide.gameObject.SetActive(false);
        m_ScreenHistory.Push(aScreenToHide.ScreenEnumValue);
      }
      else
      {
        HideScreen(aScreenToHide, aAddToHistory);
      }

      Transition.TriggerTransition
      (
        aTransition, EScreenTransitionType.Trigger,
        () =>
        {
          if (SettingsChat)
          {
            SettingsChat.GetComponentInChildren<Camera>().depth = OldDepth;
          }
          // Reset only here, so back-button handling and new changes stay blocked until the
          // transition ends.
          m_IsInTransition = false;
          Transition.HideBlocker();
          if (aOnTransitionDone != null)
          {
            aOnTransitionDone();
          }
        },
        null
      );
    }

    public bool IsOneOfTheseScreenShown(List<EScreen> aScreensToCheck)
    {
      foreach (var screenToCheck in aScreensToCheck)
      {
        if (IsScreenShown(screenToCheck))
        {
          return true;
        }
      }
      return false;
    }

    public bool IsScreenShown(EScreen aScreen)
    {
      if (m_ScreenShown.ContainsKey(aScreen))
      {
        List<BaseScreen> activeScreens = m_ScreenShown[aScreen];

        return activeScreens.Count != 0;
      }

      return false;
    }

    /// <summary>
    /// Returns the first registered instance of the screen, or null with a warning when none is
    /// shown.
    /// </summary>
    public BaseScreen GetScreen(EScreen aScreen)
    {
      List<BaseScreen> activeScreens;

      if (!m_ScreenShown.TryGetValue(aScreen, out activeScreens) || activeScreens.Count == 0)
      {
        Debug.LogWarning("Trying to Get a screen not shown");
        return null;
      }

      return activeScreens[0];
    }

    #endregion Private methods
  }
}
