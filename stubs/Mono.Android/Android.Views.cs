// Stand-in for the Android.Views, Android.Widget and Android.Graphics parts of the Mono.Android
// package: the native views a renderer or an effect touches, keeping the values set on them.
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;

namespace Android.Graphics
{
    /// <summary>
    /// Native views here only store what a renderer or effect sets on them: nothing measures, lays
    /// out or draws, and each setter just keeps its arguments for later reading.
    /// </summary>
    public struct Color
    {
        public Color(int r, int g, int b, int a)
        {
            R = (byte)r;
            G = (byte)g;
            B = (byte)b;
            A = (byte)a;
        }

        public byte R { get; }
        public byte G { get; }
        public byte B { get; }
        public byte A { get; }

        public int ToArgb()
        {
            return (A << 24) | (R << 16) | (G << 8) | B;
        }

        public override string ToString()
        {
            return "#" + ToArgb().ToString("X8");
        }
    }

    public class ColorFilter : Java.Lang.Object
    {
    }

    public class PorterDuff : Java.Lang.Object
    {
        public enum Mode
        {
            Clear,
            Src,
            Dst,
            SrcOver,
            DstOver,
            SrcIn,
            DstIn,
            SrcOut,
            DstOut,
            SrcAtop,
            DstAtop,
            Xor,
            Multiply,
            Screen
        }
    }

    public class PorterDuffColorFilter : ColorFilter
    {
        public PorterDuffColorFilter(Color color, PorterDuff.Mode mode)
        {
            Color = color;
            Mode = mode;
        }

        public Color Color { get; }
        public PorterDuff.Mode Mode { get; }
    }
}

namespace Android.Graphics.Drawables
{
    public class Drawable : Java.Lang.Object
    {
    }
}

namespace Android.Views
{
    public class View : Java.Lang.Object
    {
        public View(Context context)
        {
            Context = context;
        }

        public Context Context { get; }

        public Drawable Background { get; private set; }

        public int PaddingLeft { get; private set; }
        public int PaddingTop { get; private set; }
        public int PaddingRight { get; private set; }
        public int PaddingBottom { get; private set; }

        public void SetBackground(Drawable background)
        {
            Background = background;
        }

        public virtual void SetPadding(int left, int top, int right, int bottom)
        {
            PaddingLeft = left;
            PaddingTop = top;
            PaddingRight = right;
            PaddingBottom = bottom;
        }
    }

    public class ViewGroup : View
    {
        public ViewGroup(Context context) : base(context)
        {
        }
    }
}

namespace Android.Widget
{
    public class TextView : Android.Views.View
    {
        public TextView(Context context) : base(context)
        {
        }

        public string Text { get; set; }

        public Color CurrentTextColor { get; private set; }

        /// <summary>The size in scaled pixels.</summary>
        public float TextSize { get; set; }

        public void SetTextColor(Color color)
        {
            CurrentTextColor = color;
        }
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context)
        {
        }
    }

    public class ImageView : Android.Views.View
    {
        public ImageView(Context context) : base(context)
        {
        }

        public ColorFilter ColorFilter { get; private set; }

        public void SetColorFilter(ColorFilter filter)
        {
            ColorFilter = filter;
        }
    }
}
