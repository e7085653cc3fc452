/*
 * Holds ConnectionStatusType flags: CheckState tests them, AddState and RemoveState change one,
 * ReplaceState swaps one for another, and SetState overwrites.
 */
namespace IXVEVO.CommonTools.CSI
{
    public interface IConnectionState
    {
        string ToString();

        bool CheckState(ConnectionStatusType checkThisState);
        void AddState(ConnectionStatusType state);
        void RemoveState(ConnectionStatusType state);
        void ReplaceState(ConnectionStatusType originalState, ConnectionStatusType newState);
        void SetState(ConnectionStatusType state);
    }
}
