// Stand-in for the Sharpnado.Presentation.Forms package: the app only imports this namespace
// (no member of it is used), so it holds one empty public type to exist.
namespace Sharpnado.Presentation.Forms.CustomViews
{
    public static class CustomViewsNamespace
    {
    }
}
