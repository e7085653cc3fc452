// The views import these namespaces but use nothing from them.
namespace IXVEVO.ScrumManager
{
}

namespace IXVEVO.LFP.UserInterface
{
}
