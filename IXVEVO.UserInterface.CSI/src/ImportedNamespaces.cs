// The wizard's files import these namespaces but use nothing from them.
namespace IXVEVO.CommonTypes.CSI
{
}

namespace IXVEVO.DeviceComponent.CSI
{
}

namespace IXVEVO.UserInterface.CSI.ViewModel.Commands
{
}
