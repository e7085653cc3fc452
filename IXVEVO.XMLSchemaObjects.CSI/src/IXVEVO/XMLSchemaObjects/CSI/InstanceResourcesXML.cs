namespace IXVEVO.XMLSchemaObjects.CSI
{
    /// <summary>
    /// Maps the root element &lt;InstanceResourcesXML&gt; in no namespace. The element name comes
    /// from the class name, so renaming the class changes which documents deserialize.
    /// </summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
    public class InstanceResourcesXML
    {
        private InstanceResourcesXMLLanguage[] languageField;

        /// <summary>
        /// No wrapper element: each &lt;language&gt; sits directly under the root, one array entry
        /// per element, in document order.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("language")]
        public InstanceResourcesXMLLanguage[] language { get { return this.languageField; } set { this.languageField = value; } }
    }

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class InstanceResourcesXMLLanguage
    {
        private InstanceResourcesXMLLanguageData[] dataField;
        private string nameField;

        [System.Xml.Serialization.XmlElementAttribute("data")]
        public InstanceResourcesXMLLanguageData[] data { get { return this.dataField; } set { this.dataField = value; } }
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string name { get { return this.nameField; } set { this.nameField = value; } }
    }

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class InstanceResourcesXMLLanguageData
    {
        private string valueField;
        private string commentField;
        private string nameField;

        /// <summary>
        /// Having no mapping attribute, value and comment are read from child elements with exactly
        /// these names. Renaming either property changes the XML contract.
        /// </summary>
        public string value { get { return this.valueField; } set { this.valueField = value; } }
        public string comment { get { return this.commentField; } set { this.commentField = value; } }
        /// <summary>
        /// Unlike value and comment, name is read from an attribute of &lt;data&gt;, not from a
        /// child element.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string name { get { return this.nameField; } set { this.nameField = value; } }
    }
}
