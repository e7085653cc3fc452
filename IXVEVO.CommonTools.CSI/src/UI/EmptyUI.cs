namespace IXVEVO.CommonTools.CSI.UI
{
}

namespace IXVEVO.CommonTools.CSI
{
    /// <summary>
    /// The user interface of a host that shows none.
    /// </summary>
    public class EmptyUI : IUserInterface
    {
        public string Name { get { return "EmptyUI"; } }

        public int Start()
        {
            return 0;
        }
    }
}
