// Stands in for MAUI's core types (Microsoft.Maui): thicknesses, grid lengths, easings and the enums that the
// project's XAML and code name.
namespace Microsoft.Maui;

/// <summary>
/// Empty in this stub, whereas MAUI's IApplication declares members for creating and tracking the
/// app's windows.
/// </summary>
public interface IApplication
{
}

public readonly struct Thickness
{
    public Thickness(double uniformSize) : this(uniformSize, uniformSize, uniformSize, uniformSize)
    {
    }

    public Thickness(double horizontalSize, double verticalSize) : this(horizontalSize, verticalSize, horizontalSize, verticalSize)
    {
    }

    public Thickness(double left, double top, double right, double bottom)
    {
        Left = left;
        Top = top;
        Right = right;
        Bottom = bottom;
    }

    public double Left { get; }
    public double Top { get; }
    public double Right { get; }
    public double Bottom { get; }
}

public enum GridUnitType
{
    Absolute,
    Star,
    Auto,
}

public readonly struct GridLength(double value, GridUnitType type = GridUnitType.Absolute)
{
    public static readonly GridLength Auto = new(1, GridUnitType.Auto);
    public static readonly GridLength Star = new(1, GridUnitType.Star);

    public double Value { get; } = value;
    public GridUnitType GridUnitType { get; } = type;
}

public class Easing(Func<double, double> easingFunc)
{
    public static readonly Easing Linear = new(x => x);
    public static readonly Easing SpringIn = new(x => x * x * ((1.70158 + 1) * x - 1.70158));
    public static readonly Easing SpringOut = new(x => (x - 1) * (x - 1) * ((1.70158 + 1) * (x - 1) + 1.70158) + 1);

    public double Ease(double v) => easingFunc(v);
}

public enum FlyoutBehavior { Disabled, Flyout, Locked }
public enum Aspect { AspectFit, AspectFill, Fill, Center }
public enum LineBreakMode { NoWrap, WordWrap, CharacterWrap, HeadTruncation, TailTruncation, MiddleTruncation }
public enum ScrollOrientation { Vertical, Horizontal, Both, Neither }
public enum ScrollBarVisibility { Default, Always, Never }

[Flags]
public enum TextDecorations { None = 0, Underline = 1, Strikethrough = 2 }
