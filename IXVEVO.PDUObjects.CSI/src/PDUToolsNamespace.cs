// PrintDriverPDU.cs imports this namespace; no type of it is used.
namespace IXVEVO.PDUTools.CSI
{
}
