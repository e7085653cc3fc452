using System.Xml.Serialization;

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.18020")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlRootAttribute("Install", Namespace = "", IsNullable = false)]
public class InstallDataNode
{

    private string timeStampField;

    private string connectionTypeField;

    private string printerFriendlyNameField;

    private string deviceIDField;

    private string uSBPrinterPortField;

    private string iPAddressField;

    private string mACAddressField;

    private string hostNameField;

    private string webServicesOptInSelectionField;

    private string printerPortNameField;

    private string productNameField;

    private string siConnectionsParamField;

    private bool uploadInstallReportSelectionField;

    private bool ponyExpressSelectionField;

    private bool ponyExpressAvailableField;

    public string TimeStamp
    {
        get
        {
            return this.timeStampField;
        }
        set
        {
            this.timeStampField = value;
        }
    }

    public string ConnectionType
    {
        get
        {
            return this.connectionTypeField;
        }
        set
        {
            this.connectionTypeField = value;
        }
    }

    public string PrinterFriendlyName
    {
        get
        {
            return this.printerFriendlyNameField;
        }
        set
        {
            this.printerFriendlyNameField = value;
        }
    }

    public string DeviceID
    {
        get
        {
            return this.deviceIDField;
        }
        set
        {
            this.deviceIDField = value;
        }
    }

    public string USBPrinterPort
    {
        get
        {
            return this.uSBPrinterPortField;
        }
        set
        {
            this.uSBPrinterPortField = value;
        }
    }

    public string IPAddress
    {
        get
        {
            return this.iPAddressField;
        }
        set
        {
            this.iPAddressField = value;
        }
    }

    public string MACAddress
    {
        get
        {
            return this.mACAddressField;
        }
        set
        {
            this.mACAddressField = value;
        }
    }

    public string HostName
    {
        get
        {
            return this.hostNameField;
        }
        set
        {
            this.hostNameField = value;
        }
    }

    public string WebServicesOptInSelection
    {
        get
        {
            return this.webServicesOptInSelectionField;
        }
        set
        {
            this.webServicesOptInSelectionField = value;
        }
    }

    public string PrinterPortName
    {
        get
        {
            return this.printerPortNameField;
        }
        set
        {
            this.printerPortNameField = value;
        }
    }

    public string ProductName
    {
        get
        {
            return this.productNameField;
        }
        set
        {
            this.productNameField = value;
        }
    }

    public string SiConnectionsParam
    {
        get
        {
            return this.siConnectionsParamField;
        }
        set
        {
            this.siConnectionsParamField = value;
        }
    }

    public bool UploadInstallReportSelection
    {
        get
        {
            return this.uploadInstallReportSelectionField;
        }
        set
        {
            this.uploadInstallReportSelectionField = value;
        }
    }

    public bool PonyExpressSelection
    {
        get
        {
            return this.ponyExpressSelectionField;
        }
        set
        {
            this.ponyExpressSelectionField = value;
        }
    }

    public bool PonyExpressAvailable
    {
        get
        {
            return this.ponyExpressAvailableField;
        }
        set
        {
            this.ponyExpressAvailableField = value;
        }
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.18020")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
[System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
public class InstallDataXML
{

    private InstallDataNode[] installField;

    private InstallDataNode lastInstallField;

    [System.Xml.Serialization.XmlElementAttribute("Install")]
    public InstallDataNode[] Install
    {
        get
        {
            return this.installField;
        }
        set
        {
            this.installField = value;
        }
    }

    public InstallDataNode LastInstall
    {
        get
        {
            return this.lastInstallField;
        }
        set
        {
            this.lastInstallField = value;
        }
    }
}
