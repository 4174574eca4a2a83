// Namespaces that some files import but from which they use nothing.
namespace SYTATIA.CSharp
{
}

namespace Battle.Gameplay
{
}

namespace Fields.UnityComponentHelper
{
}

namespace Assets.Scripts.Helpers
{
}

namespace Assets.Scripts.Utils
{
}

namespace GameLogic.Render
{
}

namespace RenderLib
{
}

namespace NetLoggerLib.State
{
}

namespace NetLogger
{
}

namespace AssetsInfoPackage
{
}
