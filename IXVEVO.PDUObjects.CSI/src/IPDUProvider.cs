/*
 * Contract for building an engine's PDU list, returned through the ref argument.
 */
using System.Collections.Generic;
using IXVEVO.CommonTools.CSI;

namespace IXVEVO.PDUObjects.CSI
{
    public interface IPDUProvider
    {
        ReturnStatusType ResolveAll(PDUEngine pduEngine, ref List<PDU> pduList);
    }
}
