namespace IXVEVO.CommonTools.CSI
{
    /// <summary>
    /// Represents a CustomerVisibleFeature which contains a Name, LocalizedName (Display name) and a Required flag
    /// </summary>
    public class CustomerVisibleFeature
    {
        #region properties

        /// <summary>
        /// Gets or Sets the name of the CustomerVisibleFeature
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// Gets or Sets the localized (Display) Name of the CustomerVisibleFeature
        /// </summary>
        public string LocalizedName { get; set; }

        /// <summary>
        /// True if this feature can be selected
        /// </summary>
        public bool IsIndividuallySelectable { get; set; }

        /// <summary>
        /// True if this feature can be customer visible at the time of installation
        /// </summary>
        public bool IsCustomerVisibleAtInstall { get; set; }

        /// <summary>
        /// True if this feature can be customer visible at the time after the installation (reconfigure)
        /// </summary>
        public bool IsCustomerVisiblePostInstall { get; set; }

        /// <summary>
        /// True if this feature is critical to the EWS realm of the product
        /// </summary>
        public bool IsCritical { get; set; }

        /// <summary>
        /// True if this feature is currently selected by default or by the user
        /// </summary>
        public bool IsSelected { get; set; }

        /// <summary>
        /// True if this feature contains internet related components
        /// </summary>
        public bool IsInternetComponent { get; set; }

        /// <summary>
        /// True if this feature is a toolbar software component
        /// </summary>
        public bool IsToolbar { get; set; }

        /// <summary>
        /// True if this feature is visible when reconfiguring
        /// </summary>
        public bool IsVisibleOnReconfig { get; set; }
        #endregion

        #region constructors

        /// <summary>
        /// Names start empty rather than null and every flag starts false.
        /// </summary>
        public CustomerVisibleFeature()
        {
            this.Name = string.Empty;
            this.LocalizedName = string.Empty;
            this.IsIndividuallySelectable = false;
            this.IsCustomerVisibleAtInstall = false;
            this.IsCustomerVisiblePostInstall = false;
            this.IsCritical = false;
            this.IsSelected = false;
            this.IsInternetComponent = false;
            this.IsToolbar = false;
            this.IsVisibleOnReconfig = false;
        }
        #endregion

        #region methods

        /// <summary>
        /// Copies every property. They are all strings or bools, so the clone shares no mutable
        /// state with the original.
        /// </summary>
        public CustomerVisibleFeature Clone()
        {
            CustomerVisibleFeature clone = new CustomerVisibleFeature();
            clone.Name = this.Name;
            clone.IsCritical = this.IsCritical;
            clone.IsCustomerVisibleAtInstall = this.IsCustomerVisibleAtInstall;
            clone.IsCustomerVisiblePostInstall = this.IsCustomerVisiblePostInstall;
            clone.IsIndividuallySelectable = this.IsIndividuallySelectable;
            clone.IsSelected = this.IsSelected;
            clone.IsInternetComponent = this.IsInternetComponent;
            clone.IsToolbar = this.IsToolbar;
            clone.IsVisibleOnReconfig = this.IsVisibleOnReconfig;

            // A null LocalizedName falls back to Name. An empty one is copied as is.
            if(this.LocalizedName == null)
                clone.LocalizedName = this.Name;
            else
                clone.LocalizedName = this.LocalizedName;

            return clone;

        }
        #endregion
    }
}
