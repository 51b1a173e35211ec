// Stand-in of the LANVARO host framework: namespaces that the CMS module imports and calls nothing from.
// A namespace reaches another assembly only with a type in it, so each holds an internal marker.
namespace CALRIBEX.LANVARO.Configuration { internal static class NamespaceMarker { } }
namespace CALRIBEX.LANVARO.Configuration.Model { internal static class NamespaceMarker { } }
namespace CALRIBEX.LANVARO.Model.Attributes { internal static class NamespaceMarker { } }
namespace CALRIBEX.LANVARO.Model.BusinessRules { internal static class NamespaceMarker { } }
namespace CALRIBEX.LANVARO.Model.Views { internal static class NamespaceMarker { } }
namespace CALRIBEX.LANVARO.Text { internal static class NamespaceMarker { } }
namespace CALRIBEX.LANVARO.Security { internal static class NamespaceMarker { } }
