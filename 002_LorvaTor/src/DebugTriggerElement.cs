using TMPro;
using UnityEngine;

/// <summary>
/// Debug trigger element.
/// </summary>
public class DebugTriggerElement : DebugElement
{
    [ SerializeField ] private TextMeshProUGUI TitleText;
	
    public override EDebugType Type { get { return EDebugType.Trigger; } }

    /// <summary>
    /// Initialize the DebugElement prefab instance.
    /// </summary>
    public override void Initialize()
    {
        TitleText.text = DebugAttribute.Title;
    }

    public void OnDebugElementTrigger()
    {
        // Trigger cheats take no arguments.
        InvokeMethod( null );
    }
}
