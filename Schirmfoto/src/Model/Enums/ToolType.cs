/*
 * Lists editing tools; ToolConverter maps them to cursors, with arrow as fallback.
 */
namespace Schirmfoto.Model.Enums
{
    public enum ToolType
    {
        None, Text, Crop, Arrow, Pen, Marker, Blacker, Circle, Rectangle, Copyright, Enumeration, Watermark, Picture
    }
}
