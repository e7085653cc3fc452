/*
 * Carries descriptive strings for a communication object (assembly, class, version, date code and
 * name) with no validation, and every property starts out null.
 */
using System;

namespace IXVEVO.CommonTools.CSI
{
    public class CommunicationObjectData
    {
        public string AssemblyName { get; set; }
        public string ClassName { get; set; }
        public string Version { get; set; }
        public string DateCode { get; set; }
        public string Name { get; set; }
        public CommunicationObjectData() { } //parameterless constructor is required
    }
}
