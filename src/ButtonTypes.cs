/// <summary>
/// Direction of a navigation button; NotDefined is the default zero value.
/// </summary>
public enum ButtonTypes
{
    NotDefined,
    Previous,
    Next,
}
