/*
 * Debug menu screen that collects methods marked with DebugAttribute in the executing assembly and
 * shows them one category at a time. Awake creates empty lists for each EDebugCategory value, then
 * scans all types twice. The first pass finds DebugValidateAttribute methods, and the second finds
 * DebugAttribute methods and pairs each with a validator by name. Element GameObjects are created
 * lazily the first time a category is shown. Later switches only change their active state,
 * rechecking CanActivate each time, and the left and right buttons cycle through categories with
 * wrap-around.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Screen = LorvaTor.ScreenModule.BaseScreen;

/// <summary>
/// Main debug menu screen.
/// </summary>
public class DebugScreen : Screen
{
    [ SerializeField ] private CanvasGroup DebugCanvasGroup;
    [ SerializeField ] private GameObject DebugTriggerPrefab;
    [ SerializeField ] private GameObject DebugTogglePrefab;
    [ SerializeField ] private GameObject DebugAutoPrefab;
    [ SerializeField ] private Transform DebugElementsContainer;
    [ SerializeField ] private TMPro.TextMeshProUGUI CategoryTitleText;
    [ SerializeField ] private TMPro.TextMeshProUGUI DebugBtnText;
    [ SerializeField ] private DebugFPSCounter FPS;

    /// <summary>
    /// Tracks whether the panel is open; OnDebugButtonTriggered flips it and mirrors it in the
    /// canvas group and button text.
    /// </summary>
    private bool m_DebugIsActive;
    /// <summary>
    /// Position in m_DebugCategories, not an enum value, so it stays in the range 0 to Count-1 even
    /// if the enum values have gaps.
    /// </summary>
    private int m_CurrentCategory;
    private System.Collections.Generic.List<EDebugCategory> m_DebugCategories;
    /// <summary>
    /// Per category, Item1 turns true once InitializeCategory has built that category, and Item2
    /// holds its elements so they can be hidden or re-shown without instantiating again.
    /// </summary>
    private Dictionary< EDebugCategory, Eppy.Tuple<bool, System.Collections.Generic.List<DebugElement>>> m_DebugElements = new Dictionary< EDebugCategory, Eppy.Tuple<bool, System.Collections.Generic.List<DebugElement>>>();
    /// <summary>
    /// Attributes gathered in Awake and grouped by category; InitializeCategory reads each list
    /// once.
    /// </summary>
    private Dictionary< EDebugCategory, System.Collections.Generic.List<DebugAttribute>> m_DebugAttributes = new Dictionary< EDebugCategory, System.Collections.Generic.List<DebugAttribute>>();
    /// <summary>
    /// Instance and static methods, public and non-public, are all scanned, so a private or static
    /// method can still appear in the menu.
    /// </summary>
    public const System.Reflection.BindingFlags GET_METHODS_FLAGS = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic;

    // Called before Start
    protected override void Awake()
    {
        base.Awake();

        // The panel starts invisible and ignores input until the debug button opens it.
        DebugCanvasGroup.alpha = 0.0f;
        DebugCanvasGroup.blocksRaycasts = DebugCanvasGroup.interactable = false;

        m_DebugIsActive = false;

        // Enum.GetValues returns the values in numeric order, which sets the button cycling order;
        // index 0 is the first category shown.
        m_DebugCategories = Enum.GetValues( typeof(EDebugCategory) ).Cast<EDebugCategory>().ToList();
        m_CurrentCategory = 0;

        foreach ( EDebugCategory lCategory in m_DebugCategories )
        {
            // Every category gets an entry in both dictionaries, so later lookups by a listed
            // category always find one.
            m_DebugElements.Add( lCategory, Eppy.Tuple.Create(false, new System.Collections.Generic.List<DebugElement>()));
            m_DebugAttributes[ lCategory ] = new System.Collections.Generic.List<DebugAttribute>();
        }

        // Store instantiated debug functions into the dictionary
        System.Collections.Generic.List<DebugValidateAttribute> lDebugValidateAttributes = new System.Collections.Generic.List<DebugValidateAttribute>();
        // Validators are collected first so the second pass can attach them while it scans debug
        // methods. Only types in the executing assembly are searched.
        foreach ( System.Type lType in System.Reflection.Assembly.GetExecutingAssembly().GetTypes() )
        {
            System.Reflection.MethodInfo[] lMethodInfos = lType.GetMethods( GET_METHODS_FLAGS ).Where( m => m.GetCustomAttributes( typeof(DebugValidateAttribute), false ).Length > 0 ).ToArray();
            foreach ( System.Reflection.MethodInfo lMethodInfo in lMethodInfos )
            {
                foreach ( DebugValidateAttribute lDebugValidateAttribute in lMethodInfo.GetCustomAttributes( typeof(DebugValidateAttribute), false ).Cast<DebugValidateAttribute>() )
                {
                    // The attribute instance is told which type and method it sits on, because an
                    // attribute read by reflection does not know its target.
                    lDebugValidateAttribute.SetMethodInformation( lType, lMethodInfo );
                    lDebugValidateAttributes.Add( lDebugValidateAttribute );
                }
            }
        }

        foreach ( System.Type lType in System.Reflection.Assembly.GetExecutingAssembly().GetTypes() )
        {
            System.Reflection.MethodInfo[] lMethodInfos = lType.GetMethods( GET_METHODS_FLAGS ).Where( m => m.GetCustomAttributes( typeof(DebugAttribute), false ).Length > 0 ).ToArray();
            foreach ( System.Reflection.MethodInfo lMethodInfo in lMethodInfos )
            {
                foreach ( DebugAttribute lDebugAttribute in lMethodInfo.GetCustomAttributes( typeof(DebugAttribute), false ).Cast<DebugAttribute>() )
                {
                    lDebugAttribute.SetMethodInformation( lType, lMethodInfo );

                    // A validator is matched only when its CheatName equals the debug Title
                    // exactly, case included; if several match, the first one collected wins.
                    DebugValidateAttribute lValidateAttribute = lDebugValidateAttributes.FirstOrDefault( dva => dva.CheatName.Equals(lDebugAttribute.Title));
                    if ( lValidateAttribute != null )
                    {
                        lDebugAttribute.SetValidateFunction( lValidateAttribute );
                    }

                    // The category must be one of the values listed above, otherwise this
                    // dictionary lookup throws.
                    m_DebugAttributes[ lDebugAttribute.Category ].Add( lDebugAttribute );
                }
            }
        }
    }

    // Initialize dictionnaries with GameObject
    private void Start()
    {
        // Start runs after Awake, so the attribute lists are already filled when the first
        // category is built, even though the panel is still hidden.
        ChangeCategory( 0, 0 );
    }

    /// <summary>
    /// Forcefull FPS enable/disable
    /// </summary>
    public void SetFPSBaseToggle( bool aFPSBaseValue )
    {
        FPS.ForceFPSToggle( aFPSBaseValue );
    }
    
    /// <summary>
    /// Show debug elements of given category.
    /// </summary>
    private void ChangeCategory( int aPreviousCategory, int aNewCategory )
    {
        // Deactivate debug elements from previous category
        foreach ( DebugElement lDebugElement in m_DebugElements[ m_DebugCategories[ aPreviousCategory ] ].Item2 )
        {
            // All categories share DebugElementsContainer, so the previous category's rows are
            // hidden. When previous and new are equal, the same rows are hidden here and re-shown
            // below.
            lDebugElement.gameObject.SetActive( false );
        }

        m_CurrentCategory = aNewCategory;
        EDebugCategory lCategory = m_DebugCategories[ aNewCategory ];
        // Inserts a space wherever a lowercase letter is followed by an uppercase one, e.g.
        // MainMenu becomes "Main Menu".
        CategoryTitleText.text = Regex.Replace( lCategory.ToString(), "([a-z])([A-Z])", "$1 $2" );

        // Check if this category has been already set
        if ( m_DebugElements[ lCategory ].Item1 )
        {
            foreach ( DebugElement lDebugElement in m_DebugElements[ lCategory ].Item2 )
            {
                // Visibility is recomputed on every switch, so each validator's current result
                // decides whether its row shows.
                lDebugElement.gameObject.SetActive( lDebugElement.CanActivate() );
            }
        }
        else
        {
            InitializeCategory( lCategory );
        }
    }

    private void InitializeCategory( EDebugCategory aCategory )
    {
        DebugElement lDebugElement = null;
        foreach ( DebugAttribute lDebugAttribute in m_DebugAttributes[ aCategory ] )
        {
            switch ( lDebugAttribute.DebugType )
            {
                case EDebugType.Trigger:
                    // GetComponent finds the DebugElement subclass on the prefab; a prefab without
                    // one gives null, and the check below skips it.
                    lDebugElement = Instantiate( DebugTriggerPrefab ).GetComponent<DebugElement>();
                    break;
                case EDebugType.Toggle:
                    lDebugElement = Instantiate( DebugTogglePrefab ).GetComponent<DebugElement>();
                    break;
                case EDebugType.Auto:
                    lDebugElement = Instantiate( DebugAutoPrefab ).GetComponent<DebugElement>();
                    break;
            }
                
            if ( lDebugElement != null )
            {
                // SetAttribute must come before CanActivate, which reads the stored attribute.
                lDebugElement.SetAttribute( lDebugAttribute );
                // Passing false keeps the prefab's local layout. Then z is zeroed and scale set to
                // one, so the row lies flat in the container at unit size.
                lDebugElement.transform.SetParent( DebugElementsContainer, false );
                RectTransform lDebugTransform = lDebugElement.transform as RectTransform;
                lDebugTransform.anchoredPosition3D = new Vector3( lDebugTransform.anchoredPosition3D.x, lDebugTransform.anchoredPosition3D.y, 0.0f );
                lDebugTransform.localScale = Vector3.one;
                    
                m_DebugElements[ aCategory ].Item2.Add( lDebugElement );

                lDebugElement.gameObject.SetActive( lDebugElement.CanActivate() );
            }
        }
            
        //set as initialized
        m_DebugElements[ aCategory ].Item1 = true;
    }

    public override bool OnBackButtonClick()
    {
        return false;
    }

    public void OnDebugButtonTriggered()
    {
        // Each press flips the panel between open and closed. On opening, passing the current
        // category as both previous and new reruns every CanActivate.
        m_DebugIsActive = !m_DebugIsActive;

        DebugCanvasGroup.alpha = m_DebugIsActive ? 1.0f : 0.0f;
        DebugCanvasGroup.blocksRaycasts = DebugCanvasGroup.interactable = m_DebugIsActive;
        DebugBtnText.text = m_DebugIsActive ? "CLOSE" : "DEBUG";

        if ( m_DebugIsActive )
        {
            ChangeCategory( m_CurrentCategory, m_CurrentCategory );
        }
    }

    public void OnLeftCategoryButtonTriggered()
    {
        int lPreviousCategory = m_CurrentCategory;

        --m_CurrentCategory;

        // Moving left from index 0 wraps to the last category, e.g. with 3 categories, 0 goes to
        // 2.
        if ( m_CurrentCategory < 0 )
        {
            m_CurrentCategory = m_DebugCategories.Count - 1;
        }

        ChangeCategory( lPreviousCategory, m_CurrentCategory );
    }

    public void OnRightCategoryButtonTriggered()
    {
        int lPreviousCategory = m_CurrentCategory;

        ++m_CurrentCategory;

        // Moving right past the last index wraps to 0, e.g. with 3 categories, 2 goes to 0.
        if ( m_CurrentCategory >= m_DebugCategories.Count )
        {
            m_CurrentCategory = 0;
        }

        ChangeCategory( lPreviousCategory, m_CurrentCategory );
    }
}
