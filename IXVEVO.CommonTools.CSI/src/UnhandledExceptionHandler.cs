/*
 * Catches exceptions that nothing else handled, logs them, shows the user a message box and then
 * rethrows them. The constructor hooks the handler to the AppDomain and Windows Forms exception
 * events and to its own dispatcher event, and each of these funnels into HandleException.
 * HandleException stores the exception before rethrowing it, so when that rethrow reaches the
 * AppDomain event the same object is recognised and not reported twice. The box text comes from a
 * MessageBoxStrings instance that starts with defaults and can be replaced through
 * SetMessagBoxStrings, and setting InstallReportUploaderFileName adds an option to launch an
 * uploader program.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Windows.Threading;



namespace IXVEVO.CommonTools.CSI
{
   /// <summary>
   /// The message box strings, and button control values, are displayed to the user.
   /// This lets us set default values to start with, and then override defaults if needed.
   /// </summary>
   /// 
   public class UnhandledExceptionHandler
   {
      #region Public Events
      /// <summary>
      /// The constructor attaches OnDispatcherUnhandledException here, so raising this event routes
      /// the exception through HandleException.
      /// </summary>
      public event DispatcherUnhandledExceptionEventHandler DispatcherUnhandledException;
      #endregion


      #region Public Properties
      /// <summary>
      /// True by default; when false the message box also lists log locations, the exception
      /// message and the stack trace.
      /// </summary>
      public bool ShowCustomerFriendlyExceptionMessage { get; set; }
      /// <summary>
      /// When null or empty the box offers only OK; otherwise pressing OK launches this program
      /// with InstallReportUploaderArguments.
      /// </summary>
      public string InstallReportUploaderFileName { get; set; }
      public string InstallReportUploaderArguments { get; set; }
      #endregion


      #region Public Methods
      /// <summary>
      /// Constructor.
      /// </summary>
      public UnhandledExceptionHandler(ILogger logger)
      {
         m_logger = logger;

         ShowCustomerFriendlyExceptionMessage = true;

         // Registration happens on construction, and these static events keep a reference to this
         // instance from then on.
         AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(OnUnhandledException);
         System.Windows.Forms.Application.ThreadException += new ThreadExceptionEventHandler(OnThreadException);
         DispatcherUnhandledException += new DispatcherUnhandledExceptionEventHandler(OnDispatcherUnhandledException);
      }


      /// <summary>
      /// Set the strings or captions to be displayed in the message box that is displayed to the user.
      /// </summary>
      /// <param name="title"></param>
      /// <param name="message"></param>
      /// <param name="details"></param>
      /// <param name="uploadDetails1"></param>
      /// <param name="uploadDetails2"></param>
      /// <param name="uploadDetails3"></param>
      public void SetMessagBoxStrings(string title, string message, string details, string uploadDetails1, string uploadDetails2, string uploadDetails3)
      {
         // Every argument overwrites its default, null included, so all six texts are replaced on
         // each call.
         m_messageBoxStrings.Title = title;
         m_messageBoxStrings.Message = message;
         m_messageBoxStrings.Details = details;
         m_messageBoxStrings.UploadDetails1 = uploadDetails1;
         m_messageBoxStrings.UploadDetails2 = uploadDetails2;
         m_messageBoxStrings.UploadDetails3 = uploadDetails3;
      }
      #endregion


      #region Private Methods
      private void OnUnhandledException(object sender, UnhandledExceptionEventArgs ex)
      {
         // An exception already handled and thrown onward by HandleException is not handled again.
         if (ReferenceEquals(ex.ExceptionObject, m_handledException))
         {
            return;
         }
         HandleException((Exception)ex.ExceptionObject);
      }

      private void OnThreadException(object sender, ThreadExceptionEventArgs ex)
      {
         HandleException(ex.Exception);
      }

      private void OnDispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs ex)
      {
         HandleException(ex.Exception);
      }

      /// <summary>
      /// Displays message box with error info.
      /// </summary>
      /// <param name="appendStackTrace"></param>
      /// <param name="ex"></param>
      void ShowMessageBox(bool appendStackTrace, Exception ex)
      {
         // The install report records the message, the stack trace and a failed install status
         // before anything is shown to the user.
         m_logger.InstallReportError("Unhandled Exception Message: " + ex.Message);
         m_logger.InstallReportError("Unhandled Exception Stack Trace: " + Environment.NewLine + ex.StackTrace);
         m_logger.InstallReportInfo("InstallStatus=" + ReturnStatusType.FinishedFailError);

         // The displayed text always starts with the message and the details separated by a blank
         // line; the sections below are appended after them in order.
         StringBuilder displayString = new StringBuilder(m_messageBoxStrings.Message);
         displayString
            .Append(Environment.NewLine)
            .Append(Environment.NewLine)
            .Append(m_messageBoxStrings.Details);
               
         // True when ShowCustomerFriendlyExceptionMessage is false; adds the log file hints and
         // the raw exception text.
         if (appendStackTrace)
         {
            displayString
               .Append(Environment.NewLine)
               .Append(Environment.NewLine)
               .Append(" More information is available in the following log files:")
               .Append(Environment.NewLine)
               .Append("   %temp%\\hpbcsiInstaller.log")
               .Append(Environment.NewLine)
               .Append("   %temp%\\hpbcsiInstallerBootstrap.log")
               .Append(Environment.NewLine)
               .Append("   C:\\Windows\\inf\\setupapi.dev.log")
               .Append(Environment.NewLine)
               .Append("(also any other similarly named log files, such as setupapi.dev_01.log)")
               .Append(Environment.NewLine)
               .Append(Environment.NewLine)
               .Append(Environment.NewLine)
               .Append(ex.Message)
               .Append(Environment.NewLine)
               .Append(Environment.NewLine)
               .Append(ex.StackTrace)
               .Append(Environment.NewLine);
         }

         if (!String.IsNullOrEmpty(InstallReportUploaderFileName))
         {
            displayString
               .Append(Environment.NewLine)
               .Append(Environment.NewLine)
               .Append(m_messageBoxStrings.UploadDetails1)
               .Append(Environment.NewLine)
               .Append(m_messageBoxStrings.UploadDetails2)
               .Append(Environment.NewLine)
               .Append(Environment.NewLine)
               .Append(m_messageBoxStrings.UploadDetails3);

            // With an uploader configured the box has OK and Cancel, and only OK starts the
            // uploader process.
            DialogResult results = MessageBox.Show(displayString.ToString(), m_messageBoxStrings.Title, MessageBoxButtons.OKCancel, MessageBoxIcon.Hand);
            if (results == DialogResult.OK)
            {
               Process p = new Process();
               p.StartInfo.FileName = InstallReportUploaderFileName;
               p.StartInfo.Arguments = InstallReportUploaderArguments;

               // The method does not wait for the process; if starting it throws, the catch in
               // HandleException absorbs it.
               p.Start();
            }
         }
         else
         {
            MessageBox.Show(displayString.ToString(), m_messageBoxStrings.Title, MessageBoxButtons.OK, MessageBoxIcon.Hand);
         }
      }

      /// <summary>
      /// Logs the exception info, displays an informative message box, and then rethrows the exception.
      /// </summary>
      /// <param name="ex"></param>
      private void HandleException(Exception ex)
      {
         // Logging and the message box are wrapped so that any failure in them is swallowed and
         // the exception is still rethrown below.
         try
         {
            m_logger.LogError("*** Unhandled Exception Logging Start ***", LogCat.Unknown);
            m_logger.LogError(ex, LogCat.Unknown);
            m_logger.LogError("*** Unhandled Exception Logging  End  ***", LogCat.Unknown);

            ShowMessageBox((ShowCustomerFriendlyExceptionMessage == false), ex);
         }
         catch
         {
         }
         
         // Stored before the throw so OnUnhandledException can skip this same object when it
         // arrives there.
         m_handledException = ex;
         throw ex;
      }
      #endregion


      #region Private data
      private class MessageBoxStrings
      {
         #region Private data
         string m_title = null;
         string m_message = null;
         string m_details = null;
         string m_uploadDetails1 = null;
         string m_uploadDetails2 = null;
         string m_uploadDetails3 = null;
         #endregion


         #region Properties
         public string Title
         {
            get { return m_title; } 
            set { m_title = value; }
         }
         public string Message 
         {
            get { return m_message; }
            set { m_message = value; }         
         }
         public string Details
         {
            get { return m_details; }
            set { m_details = value; }
         }
         public string UploadDetails1
         {
            get { return m_uploadDetails1; }
            set { m_uploadDetails1 = value; }
         }
         public string UploadDetails2
         {
            get { return m_uploadDetails2; }
            set { m_uploadDetails2 = value; }
         }
         public string UploadDetails3
         {
            get { return m_uploadDetails3; }
            set { m_uploadDetails3 = value; }
         }
         #endregion


         #region Public Methods
         /// <summary>
         /// Default strings used if not set by config.
         /// </summary>
         public MessageBoxStrings()
         {
            // Defaults shown when SetMessagBoxStrings is never called.
            Title = "IXVEVO Installer";
            Message = "An unexpected problem has occured...";
            Details = "Please restart your computer, and run this installer again.  If the problem persists, please check the product support web site for your product...";
            UploadDetails1 = "Click 'OK' to send a Problem Report to IXVEVO...";
            UploadDetails2 = "This report will contain anonymous data about the problem, and will help IXVEVO make future printer installations better.";
            UploadDetails3 = "Click 'Cancel' to exit without sending the report.";
         }
         #endregion
            
      }

      /// <summary>
      /// One instance per handler, created with the defaults and changed only through
      /// SetMessagBoxStrings.
      /// </summary>
      readonly MessageBoxStrings m_messageBoxStrings = new MessageBoxStrings();
      private readonly ILogger m_logger;
      /// <summary>
      /// Holds only the most recently handled exception; any different exception object is handled
      /// normally.
      /// </summary>
      private Exception m_handledException;
      #endregion
   }
}
