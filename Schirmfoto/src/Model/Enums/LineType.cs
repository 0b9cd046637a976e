/*
 * Lists line styles: default, dashed and three of differing thickness.
 */
namespace Schirmfoto.Model.Enums
{
    public enum LineType
    {
        Default,
        Dashed,
        Thin,
        Medium,
        Strong
    }
}
