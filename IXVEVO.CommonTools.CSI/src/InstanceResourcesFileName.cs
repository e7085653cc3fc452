/*
 * Holds the path of the instance resources XML, defaulting to InstanceResources.xml in a relative
 * Resources folder; the setter can replace it.
 */
using System;

namespace IXVEVO.CommonTools.CSI
{
    public class InstanceResourcesFileName
    {
        private String _fileName;
        
        public InstanceResourcesFileName()
        {
            this.FileName = System.IO.Path.Combine("Resources", "InstanceResources.xml");
        }

        public string FileName
        {
            get { return _fileName; }
            set { _fileName = value; }
        }
    }
}
