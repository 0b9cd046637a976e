/*
 * Lists hit result values: None, Body and eight short-named ones.
 */
namespace Schirmfoto.Model.Enums
{
    public enum HitType
    {
        None, Body, UL, UR, LR, LL, L, R, T, B
    }
}
