/*
 * Shows one language choice as a flag button: Select shows its glow at full flag opacity, and
 * Deselect hides the glow and dims the flag.
 */
using UnityEngine;
using UnityEngine.UI;

public class LanguageButton : MonoBehaviour
{
    public ELanguage Language;

    [SerializeField]
    private Image FlagImage;

    [SerializeField]
    private Image SelectionGlow;

    #region Button Functions
    public void Select()
    {
        SelectionGlow.gameObject.SetActive(true);
        FlagImage.color = Color.white;
    }

    public void Deselect()
    {
        SelectionGlow.gameObject.SetActive(false);
        // An alpha of 0.7 dims the flag compared with the selected white.
        FlagImage.color = new Color(1, 1, 1, 0.7f);
    }
    #endregion
}
