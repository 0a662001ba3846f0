// Stand-in for the Xamarin.CommunityToolkit package: the app imports these namespaces but uses
// no member of them, so each holds one empty public type to exist. Nothing here carries a name
// that Xamarin.Forms or the app also uses.
namespace Xamarin.CommunityToolkit.Extensions
{
    public static class ExtensionsNamespace
    {
    }
}

namespace Xamarin.CommunityToolkit.Markup
{
    public static class MarkupNamespace
    {
    }
}

namespace Xamarin.CommunityToolkit.Effects
{
    public static class EffectsNamespace
    {
    }
}

namespace Xamarin.CommunityToolkit.Behaviors
{
    public static class BehaviorsNamespace
    {
    }
}
