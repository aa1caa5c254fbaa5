/// <summary>
/// Kind of debug-menu entry: Auto builds inputs from the method parameters.
/// </summary>
public enum EDebugType
{
	Auto,
	Toggle,
	Trigger
}
