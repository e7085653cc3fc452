/*
 * Implements IUseXmlParamsFile with UseFile fixed to false, a constant answer chosen by picking
 * this type.
 */
namespace IXVEVO.CommonTools.CSI
{
   public class UseXmlParamsFileFalse : IUseXmlParamsFile
   {
      #region Fields
      private const bool m_useXmlParamsFile = false;
      #endregion


      #region Properties
      public bool UseFile
      {
         get { return m_useXmlParamsFile; }
      }
      #endregion
   }
}
