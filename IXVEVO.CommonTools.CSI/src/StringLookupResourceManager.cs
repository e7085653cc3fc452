/*
 * Builds one ResourceManager for the core resource base name and exposes it for string lookups.
 */
using System.Reflection;
using System.Resources;

namespace IXVEVO.CommonTools.CSI
{
    public class StringLookupResourceManager : IStringLookupResourceManager
    {
        #region Member Variables

        private ResourceManager m_resourceManager;
        private string m_resxBaseFileName;
        private Assembly m_resxAssembly;

        #endregion



        #region Construction and Initialization

        public StringLookupResourceManager()
        {
            m_resxBaseFileName = "IXVEVO.CommonTools.CSI.Resources.CoreResources";
            // GetType() gives the runtime type, so a subclass defined elsewhere would search its
            // own assembly.
            m_resxAssembly = Assembly.GetAssembly(GetType());
            // Resources load lazily; a wrong base name only fails when a string is first
            // requested.
            m_resourceManager = new ResourceManager(m_resxBaseFileName, m_resxAssembly);
        }

        #endregion


        #region Public Properties

        public ResourceManager ResourceManager
        {
            get { return m_resourceManager; }
        }

        #endregion
    }
}
