/*
 * An ApplicationException subtype that carries only a caller-supplied message.
 */
using System;


namespace IXVEVO.CommonTools.CSI
{
    public class AssertFailedException : ApplicationException
    {
        public AssertFailedException(String message) : base(message)
        {
        }
    }
}
