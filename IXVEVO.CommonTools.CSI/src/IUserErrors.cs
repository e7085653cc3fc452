/*
 * Collects UserError entries with optional details and extra data, exposes a title and a list of
 * messages, and can be cleared.
 */
using System.Collections.Generic;

namespace IXVEVO.CommonTools.CSI
{
    public interface IUserErrors
    {
        bool IsUserErrorPresent { get; }

        void SetError(UserError userError);

        void SetError(UserError userError, string details);
        void AddErrorData(string errorData);
        string GetErrorTitle();

        List<string> GetErrorStrings();

        void ClearErrors();
    }
}
