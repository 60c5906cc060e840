// Stands in for MAUI's flex layout enums (Microsoft.Maui.Layouts) and its shapes (Microsoft.Maui.Controls.Shapes).
namespace Microsoft.Maui.Layouts
{
    public enum FlexDirection { Row, RowReverse, Column, ColumnReverse }
    public enum FlexJustify { Start, Center, End, SpaceBetween, SpaceAround, SpaceEvenly }
    public enum FlexAlignItems { Stretch, Center, Start, End }
    public enum FlexWrap { NoWrap, Wrap, Reverse }
}

namespace Microsoft.Maui.Controls.Shapes
{
    /// <summary>
    /// In MAUI this is a Shape, with fill and stroke; here it is a bare View.
    /// </summary>
    public class RoundRectangle : View
    {
        public double CornerRadius { get; set; }
    }
}
