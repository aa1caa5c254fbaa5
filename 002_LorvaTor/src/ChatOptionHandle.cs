/*
 * Switches a handle image between pressed and resting sprites and brings its panel to the front
 * when pressed. For the length of a press the paired DeactivateHandle is disabled, and release
 * enables it again. Sprites come from the skin swappers while a game is current and from the
 * main-menu defaults otherwise. GameManager enter and quit events, subscribed in Start and removed
 * in OnDestroy, reset the resting sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChatOptionHandle : MonoBehaviour
{
    public RectTransform Panel;
    public Image Image;
    public Sprite Up;
    public Sprite Down;
    public ChatOptionHandle DeactivateHandle;
    public SkinSpriteSwapper ImageSwapper;
    public SkinButtonSpriteSwapper ButtonSwapper;

    [Header("Sprite Swaps")]
    public SpriteState MainMenuDefaultSpriteState;
    public Sprite MainMenuDefaultSprite;

    private ScrollRect m_ScrollRect = null;
    private bool m_Enabled = true;

    private void Start()
    {
        m_ScrollRect = GetComponentInChildren<ScrollRect>();
        Image.sprite = Up;
        // Runs the quit handler so the handle starts on the main-menu sprite, replacing the Up
        // sprite set just above.
        OnQuitGameHandler();

        LorvaTor.MonoSingleton<GameManager>.Instance.OnEnterGame += OnEnterGameHandler;
        LorvaTor.MonoSingleton<GameManager>.Instance.OnQuitGame += OnQuitGameHandler;
    }

    private void OnDestroy()
    {
        // Unsubscribes only while the GameManager singleton still exists.
        if (LorvaTor.MonoSingleton<GameManager>.IsInstantiated)
        {
            LorvaTor.MonoSingleton<GameManager>.Instance.OnEnterGame -= OnEnterGameHandler;
            LorvaTor.MonoSingleton<GameManager>.Instance.OnQuitGame -= OnQuitGameHandler;
        }
    }

    public void Enable(bool aValue)
    {
        m_Enabled = aValue;
        // m_ScrollRect is found in Start, so this needs Start to have run and a ScrollRect to
        // exist under this object.
        m_ScrollRect.enabled = aValue;
    }

    public void OnPointerDown()
    {
        // With no current game only m_Enabled is checked; during a game, presses are also ignored
        // once its flow state is GameEnded.
        if (!m_Enabled || LorvaTor.MonoSingleton<GameManager>.Instance.CurrentGame != null && LorvaTor.MonoSingleton<GameManager>.Instance.CurrentGame.GameFlow.State == GameFlow.EGameFlowState.GameEnded)
            return;

        DeactivateHandle.Enable(false);
        Image.sprite = LorvaTor.MonoSingleton<GameManager>.Instance.CurrentGame != null ? ButtonSwapper.GetCurrentSpriteState().pressedSprite : MainMenuDefaultSpriteState.pressedSprite;
        Panel.SetAsLastSibling();
    }

    public void OnPointerUp()
    {
        // Release does not check the game state, so a release after an ignored press still
        // re-enables DeactivateHandle and resets the sprite.
        if (!m_Enabled)
            return;

        DeactivateHandle.Enable(true);
        SkinSpriteSwapper.SkinSpriteSwapInfo swapInfo = ImageSwapper.GetCurrentSpriteInfo();
        Image.sprite = LorvaTor.MonoSingleton<GameManager>.Instance.CurrentGame != null ? swapInfo.SpriteToSwapTo : MainMenuDefaultSprite; 
    }

    private void OnEnterGameHandler(OnitamaGame aGame)
    {
        // A null game leaves the sprite as it was.
        if (aGame != null)
        {
            SkinSpriteSwapper.SkinSpriteSwapInfo swapInfo = ImageSwapper.GetCurrentSpriteInfo();
            Image.sprite = swapInfo.SpriteToSwapTo;
        }
    }

    private void OnQuitGameHandler()
    {
        Image.sprite = MainMenuDefaultSprite;
    }
}
