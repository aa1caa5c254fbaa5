/*
 * Abstract base for debug menu rows built from a DebugAttribute. SetAttribute stores the attribute
 * before calling the subclass's Initialize, so Initialize can read it. CanActivate and
 * InvokeMethod both resolve their targets by reflection. Static methods are called with no
 * instance, and instance methods run on the first live object of the declaring type found in the
 * scene.
 */
using UnityEngine;

/// <summary>
/// Debug element.
/// </summary>
public abstract class DebugElement : MonoBehaviour
{
    public abstract EDebugType Type { get; }

    protected DebugAttribute DebugAttribute { get; private set; }

    public void SetAttribute( DebugAttribute aAttribute )
    {
        DebugAttribute = aAttribute;
        Initialize();
    }

    /// <summary>
    /// Initialize the DebugElement prefab instance.
    /// </summary>
    public abstract void Initialize();

    /// <summary>
    /// Checks if the Debug Element can be activated.
    /// </summary>
    public bool CanActivate()
    {
        // With no validate function the element is shown. A non-static validator whose type has no
        // object in the scene also falls through to true.
        if ( DebugAttribute.Validate != null )
        {
            if ( DebugAttribute.Validate.Method.IsStatic )
            {
                return (bool)DebugAttribute.Validate.Method.Invoke( null, null );
            }
            else
            {
                object lValidator = UnityEngine.Object.FindObjectOfType( DebugAttribute.Validate.Type );
                if ( lValidator != null )
                {
                    return (bool)DebugAttribute.Validate.Method.Invoke( lValidator, null );
                }
            }
        }

        return true;
    }

    protected virtual void InvokeMethod( object[] aParams )
    {
        if ( DebugAttribute == null )
        {
            return;
        }

        if ( DebugAttribute.Method.IsStatic )
        {
            DebugAttribute.Method.Invoke( null, aParams );
        }
        else if ( DebugAttribute.Type.IsSubclassOf( typeof(MonoBehaviour) ) )
        {
            // Instance methods run only on a MonoBehaviour subclass, because FindObjectOfType must
            // locate a live target. If none exists, the call is skipped without a warning.
            UnityEngine.Object lTarget = UnityEngine.Object.FindObjectOfType( DebugAttribute.Type );
            if ( lTarget != null )
            {
                DebugAttribute.Method.Invoke( lTarget, aParams );
            }
        }
        else
        {
            Debug.LogWarning( "You cannot declare a debug function outside a monobehaviour class. [Debug title::" + DebugAttribute.Title + "]" );
        }
    }
}
