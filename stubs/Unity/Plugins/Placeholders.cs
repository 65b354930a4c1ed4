// Stand-in of the libraries the app's files import with a using directive and use nothing from: each
// namespace only has to exist, so each holds one empty internal class.

// Stands in for SimpleJSON (JSON parser library).
namespace SimpleJSON { internal static class SimpleJSONPlaceholder { } }

// Stands in for MiniJSON as shipped in the Facebook SDK.
namespace Facebook.MiniJSON { internal static class MiniJSONPlaceholder { } }

// Stands in for PelraTroDemoBasicUtilities (origin unknown).
namespace PelraTroDemoBasicUtilities { internal static class PelraTroDemoBasicUtilitiesPlaceholder { } }

// Stands in for LoggerUtils (origin unknown).
namespace LoggerUtils { internal static class LoggerUtilsPlaceholder { } }

// Stands in for NotificationLocalPlugin (origin unknown).
namespace NotificationLocalPlugin { internal static class NotificationLocalPluginPlaceholder { } }

// Stands in for VipManager (origin unknown).
namespace VipManager { internal static class VipManagerPlaceholder { } }

// Stands in for WebGLSupporter (origin unknown).
namespace WebGLSupporter { internal static class WebGLSupporterPlaceholder { } }
