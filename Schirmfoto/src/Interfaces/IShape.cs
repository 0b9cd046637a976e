namespace Schirmfoto.Interfaces
{
    /// <summary>
    /// A shape drawn on the canvas, which the user can select, move and delete.
    /// </summary>
    public interface IShape
    {
    }
}
