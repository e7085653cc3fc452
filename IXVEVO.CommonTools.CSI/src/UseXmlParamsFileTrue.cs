/*
 * Implements IUseXmlParamsFile with UseFile fixed to true, a constant answer chosen by picking
 * this type.
 */
namespace IXVEVO.CommonTools.CSI
{
   public class UseXmlParamsFileTrue : IUseXmlParamsFile
   {
      #region Fields
      private const bool m_useXmlParamsFile = true;
      #endregion


      #region Properties
      public bool UseFile
      {
         get { return m_useXmlParamsFile; }
      }
      #endregion
   }
}
