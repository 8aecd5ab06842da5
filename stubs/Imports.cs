// Stand-in for namespaces the scripts import but use nothing from (QFramework, Unity's standard assets, DOTween options).
namespace QFramework { internal class ImportedOnly { } }
namespace UnityStandardAssets.CrossPlatformInput { internal class ImportedOnly { } }
namespace DG.Tweening.Plugins.Options { internal class ImportedOnly { } }
