using System.Collections.Generic;


namespace IXVEVO.CommonTools.CSI
{
    /// <summary>
    /// Stores list of LaunchActionItems that will be displayed to user as a group.
    /// </summary>
    public class NavigationPageItem
    {
        // Title of the Navigation Page.
        string name;

        /// <summary>
        /// Used alongside Name; no other handling of it is shown.
        /// </summary>
        string nameLoc;

        //list of LaunchActionItem objects in this navigation item.
        List<LaunchActionItem> launchItems;

        public string Name
        {
            get { return this.name; }
            set { this.name = value; }
        }

        public string NameLoc
        {
            get { return this.nameLoc; }
            set { this.nameLoc = value; }
        }

        public List<LaunchActionItem> LaunchItems
        {
            get { return this.launchItems; }
            set { this.launchItems = value; }
        }
    }
}
