/*
 * Builds a query-string fragment for web registration from the device query of one printer.
 * GetWebRegUrlParams gets the data from IDeviceQuery and returns an empty string unless that data
 * is present, complete and successful. Otherwise appendUrlParam adds each non-empty field as
 * &name=value. When any field was added, a &cc= country code from the current region goes in
 * front, and spaces then become %20.
 */
using System;
using System.Text;

namespace IXVEVO.CommonTools.CSI
{
    public class WebRegUrlParams : IWebRegUrlParams
    {
        private const string paramModelName = "modelName";
        private const string paramSerialNo = "serialNo";
        private const string paramModelID = "modelID";
        private const string paramServiceID = "serviceID";
        private const string paramPrinterCloudID = "printerCloudID";

        private readonly ILogger m_logger;
        private readonly IDeviceQuery m_deviceQuery;

        public WebRegUrlParams(ILogger logger, IDeviceQuery deviceQuery)
        {
            m_logger = logger;
            m_deviceQuery = deviceQuery;
        }

        public string GetWebRegUrlParams(string printerFiendlyName)
        {
            StringBuilder urlBuilder = new StringBuilder();

            DeviceQueryData deviceQueryData = m_deviceQuery.GetDeviceQueryData(printerFiendlyName);
            if (deviceQueryData.IsNotNull() && deviceQueryData.IsQueryComplete && deviceQueryData.WasQuerySuccessful)
            {
                m_logger.LogInfo("Device query complete and successful. Constructing URL params now.", LogCat.PDUEngine);

                appendUrlParam(urlBuilder, paramModelName, deviceQueryData.MakeAndModel);
                appendUrlParam(urlBuilder, paramSerialNo, deviceQueryData.SerialNumber);
                appendUrlParam(urlBuilder, paramModelID, deviceQueryData.ProductNumber);
                appendUrlParam(urlBuilder, paramServiceID, deviceQueryData.ServiceID);
                appendUrlParam(urlBuilder, paramPrinterCloudID, deviceQueryData.PrinterID);

                // With no non-empty fields the builder stays empty, no country code is added, and
                // the method returns an empty string.
                if (urlBuilder.Length > 0)
                {
                    urlBuilder.Insert(0, "&cc=" + System.Globalization.RegionInfo.CurrentRegion.TwoLetterISORegionName);

                    m_logger.LogInfo("URL params =" + urlBuilder, LogCat.PDUEngine);
                }
            }
            else
            {
                m_logger.LogWarning("Unable to construct URL params for web reg b/c device query failed.", LogCat.PDUEngine);
                return string.Empty;
            }

            // Only spaces are encoded. For example, MakeAndModel "Laser 100" alone with region US
            // gives "&cc=US&modelName=Laser%20100", so a non-empty result always starts with &.
            urlBuilder.Replace(" ", "%20");

            m_logger.LogInfo("URL params after replacing spaces with %20 =" + urlBuilder, LogCat.PDUEngine);

            return urlBuilder.ToString();
        }

        private void appendUrlParam(StringBuilder urlParamsBuilder, string paramName, string paramValue)
        {
            // A value that fails IsNotNull or has length zero adds nothing, so no parameter
            // appears with an empty value.
            if (paramValue.IsNotNull() && paramValue.Length > 0)
            {
                urlParamsBuilder.Append("&").Append(paramName).Append("=");
                urlParamsBuilder.Append(paramValue);
            }
        }
    }
}
