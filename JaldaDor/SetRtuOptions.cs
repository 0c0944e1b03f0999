/*
 * Enum of three RTU choices, default, current or new, valued 0, 1, 2.
 */
namespace JaldaDor
{
    public enum SetRtuOptions
    {
        UseDefaultRtu,
        SetCurrentRtu,
        SetNewRtu
    }
}
