namespace IXVEVO.XMLSchemaObjects.CSI
{
    /// <summary>
    /// Maps the root element &lt;x_InstallerParams&gt; in no namespace, named after the class.
    /// </summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
    public class x_InstallerParams
    {
        private x_InstallerParamsX_Params x_ParamsField;

        /// <summary>
        /// Unattributed, so it maps a single &lt;x_Params&gt; child. If that element is missing,
        /// the property stays null.
        /// </summary>
        public x_InstallerParamsX_Params x_Params { get { return this.x_ParamsField; } set { this.x_ParamsField = value; } }
    }

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class x_InstallerParamsX_Params
    {
        private x_InstallerParamsX_ParamsX_Param[] x_ParamField;

        /// <summary>
        /// Each repeated &lt;x_Param&gt; sits directly inside &lt;x_Params&gt; with no extra
        /// wrapper.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("x_Param")]
        public x_InstallerParamsX_ParamsX_Param[] x_Param { get { return this.x_ParamField; } set { this.x_ParamField = value; } }
    }

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class x_InstallerParamsX_ParamsX_Param
    {
        private string flagField;
        private string usageField;
        private string valueField;
        private string validateField;

        /// <summary>
        /// All four are plain string attributes. The serializer does not act on the validate text.
        /// An absent attribute stays null, and null ones are omitted when writing.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string flag { get { return this.flagField; } set { this.flagField = value; } }
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string usage { get { return this.usageField; } set { this.usageField = value; } }
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string value { get { return this.valueField; } set { this.valueField = value; } }
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string validate { get { return this.validateField; } set { this.validateField = value; } }
    }
}
