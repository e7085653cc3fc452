using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;



namespace IXVEVO.CommonTools.CSI
{
   /// <summary>
   /// Collects the errors to be displayed to the user.
   /// </summary>
   public class UserErrors : IUserErrors
   {
      #region Constructor
      /// <summary>
      /// Constructor
      /// </summary>
      /// <param name="logger"></param>
      /// <param name="stringLookup"></param>
      public UserErrors(ILogger logger, IStringLookup stringLookup)
      {
         // The lock is created before any method can touch the error fields.
         m_logger = logger;
         m_stringLookup = stringLookup;
         m_rwl = new ReaderWriterLock();
         m_userErrorTitle = null;
         m_userErrorStrings = new List<string>();

         IsUserErrorPresent = false;
      }
      #endregion


      #region Public Properties
      public bool IsUserErrorPresent { get; private set; }
      #endregion


      #region Public Methods
      /// <summary>
      /// sets the user error.  Any prior calls to SetError,SetError2,or AddErrorData will be cleared.
      /// </summary>
      /// <param name="userError"></param>
      public void SetError(UserError userError)
      {
         // Waits up to 1000 ms for the lock; if it times out, ApplicationException is thrown and
         // the error is not recorded.
         m_rwl.AcquireWriterLock(1000);

         // A null UserError, or one without a UserErrorAttr, is ignored without any message.
         if (userError.IsNotNull())
         {
            var userErrorAttr = (UserErrorAttr)userError.GetAttr();
            if (userErrorAttr.IsNotNull())
            {
               string userErrorString = userErrorAttr.EnglishMessage;
               // A localized string takes precedence; EnglishMessage is used only when the lookup
               // returns null.
               var temp = m_stringLookup.GetString(userErrorAttr.LocMessageKey);
               if (temp != null)
               {
                  userErrorString = temp;
               }

               // Set the Title
               m_userErrorTitle = GetErrorTitleString(userErrorAttr);

               // Set the message strings list.
               if (!m_userErrorStrings.Contains(userErrorString))
               {
                  m_userErrorStrings.Add(userErrorString);
               }

               // LogUserError calls GetErrorStrings, which takes the writer lock again; that works
               // because the ReaderWriterLock writer lock can be re-entered by the thread that
               // holds it.
               LogUserError(userError);

               IsUserErrorPresent = true;
            }
         }

         m_rwl.ReleaseWriterLock();
      }


      /// <summary>
      /// sets the user error.  Any prior calls to SetError,SetError2,or AddErrorData will be cleared.
      /// This function lets you pass in additional details to be displayed.
      /// </summary>
      /// <param name="userError"></param>
      /// <param name="details"></param>
      public void SetError(UserError userError, string details)
      {
         m_rwl.AcquireWriterLock(1000);

         if (userError.IsNotNull())
         {
            var userErrorAttr = (UserErrorAttr)userError.GetAttr();
            if (userErrorAttr.IsNotNull())
            {
               string userErrorShortString = userErrorAttr.EnglishMessage;
               var temp = m_stringLookup.GetString(userErrorAttr.LocMessageKey);
               if (temp != null)
               {
                  userErrorShortString = temp;
               }

               // Set the Title
               m_userErrorTitle = GetErrorTitleString(userErrorAttr);

               // Set the message strings list.
               if (!m_userErrorStrings.Contains(userErrorShortString))
               {
                  m_userErrorStrings.Add(userErrorShortString);
               }

               // Unlike the message, details are added even if the same text is already in the
               // list.
               if (!String.IsNullOrEmpty(details))
               {
                  // The details text is first tried as a lookup key, and the raw text is used if
                  // no localized string is found.
                  var details_loc = m_stringLookup.GetString(details);
                  if (details_loc.IsNotNull())
                  {
                     m_userErrorStrings.Add(details_loc);

                     m_logger.LogInfo("Error string details (localized) added: " + details_loc, LogCat.Unknown);
                  }
                  else
                  {
                     m_userErrorStrings.Add(details);

                     m_logger.LogInfo("Error string details (non-localized) added: " + details, LogCat.Unknown);
                  }
               }

               LogUserError(userError);

               IsUserErrorPresent = true;
            }
         }

         m_rwl.ReleaseWriterLock();
      }


      /// <summary>
      /// Lets you add context sensitive data that might be important.
      /// </summary>
      /// <param name="errorData"></param>
      public void AddErrorData(string errorData)
      {
         if (!String.IsNullOrEmpty(errorData))
         {
            m_rwl.AcquireWriterLock(1000);
            // Only the most recent error data is kept; an empty or null value does not clear it.
            m_errorData = errorData;
            m_rwl.ReleaseWriterLock();
         }
      }

      
      /// <summary>
      /// Returns the big title string that is displayed on the main screen.
      /// </summary>
      /// <returns></returns>
      public string GetErrorTitle()
      {
         // Reads the title without taking the lock.
         if (m_userErrorTitle.IsNull())
         {
            m_logger.LogInfo("Error title: No errors have been logged.", LogCat.Unknown);

            // Just return the "unknown error" in this case.
            string userErrorTitle = m_stringLookup.GetString("strUnknownTitle");
            if (userErrorTitle.IsNull())
            {
               userErrorTitle = "Unknown error";
            }
            return userErrorTitle;
         }
         else
         {
            m_logger.LogInfo("Error title: " + m_userErrorTitle, LogCat.Unknown);
            return m_userErrorTitle;
         }
      }

      
      /// <summary>
      /// Returns a list of localized strings to be displayed.
      /// </summary>
      /// <returns></returns>

      public List<string> GetErrorStrings()
      {
         // A writer lock is taken even though this only reads, so callers are serialized and the
         // lock can be re-entered from LogUserError.
         m_rwl.AcquireWriterLock(1000);

         // Returns a copy, so callers cannot change the stored list.
         var messages = m_userErrorStrings.ToList();
         if (!String.IsNullOrEmpty(m_errorData))
         {
            // The error data is put after a line-break entry, so it shows up separated from the
            // messages.
            messages.Add(crlf);
            messages.Add(m_errorData);
         }


         // Will never be null.
         if (messages.Count > 0)
         {
            m_logger.LogInfo("Error String list:", LogCat.Unknown);
            foreach (var message in messages)
            {
               m_logger.LogInfo("   " + message, LogCat.Unknown);
            }
            if (!String.IsNullOrEmpty(m_errorData))
            {
               // already previously added to the messages list for GUI display.
               // But since we are displaying the list in the log file, we want to add in the error data string separately after each message string.
               m_logger.LogInfo("   " + m_errorData, LogCat.Unknown);
            }
         }
         else
         {
            m_logger.LogInfo("No details have been logged.", LogCat.Unknown);
         }

         m_rwl.ReleaseWriterLock();

         return messages;
      }


      /// <summary>
      /// Clear all errors that have been set.
      /// </summary>
      public void ClearErrors()
      {
         m_rwl.AcquireWriterLock(1000);

         m_logger.LogInfo("Clearing User Errors.", LogCat.Unknown);
         m_userErrorTitle = null;
         m_userErrorStrings.Clear();
         m_errorData = string.Empty;
         IsUserErrorPresent = false;

         m_rwl.ReleaseWriterLock();
      }
      #endregion


      #region Private Methods
      /// <summary>
      /// Generates the title string for the error.
      /// </summary>
      /// <param name="userErrorAttr"></param>
      /// <returns></returns>
      private string GetErrorTitleString(UserErrorAttr userErrorAttr)
      {
         string userErrorTitle;
         switch (userErrorAttr.ErrorType)
         {
            case ErrorClassificationType.Error:
               userErrorTitle = m_stringLookup.GetString("strErrorTitle");
               break;
               
            case ErrorClassificationType.Warning:
               userErrorTitle = m_stringLookup.GetString("strWarningTitle");
               break;
               
            default:
               // Classifications other than Error and Warning give an empty title, which is not
               // null, so GetErrorTitle will not fall back to the unknown-error title.
               userErrorTitle = String.Empty;
               break;
         }

         return userErrorTitle;
      }


      /// <summary>
      /// Output the error info to the log for debugging.
      /// </summary>
      /// <param name="userError"></param>
      private void LogUserError(UserError userError)
      {
         m_logger.LogInfo("Error set for " + userError, LogCat.Unknown);
         m_logger.LogInfo("  Title = " + GetErrorTitle(), LogCat.Unknown);
         var errorStrings = GetErrorStrings();
         foreach(var line in errorStrings)
         {
            m_logger.LogInfo("    " + line, LogCat.Unknown);
         }
      }
      #endregion


      #region Constants
      private const string crlf = "\r\n";
      #endregion


      #region Private Data
      private readonly ILogger m_logger;
      private string m_userErrorTitle;
      private readonly List<string> m_userErrorStrings;
      private string m_errorData;

      private readonly IStringLookup m_stringLookup;
      private readonly ReaderWriterLock m_rwl;   // protect variables that are set by multiple threads.
      #endregion
   }


   /// <summary>
   /// Defines a UserError value
   /// </summary>
   public class UserErrorAttr : EnumAttr
   {
      #region Public Constructor
      /// <summary>
      /// Constructor.
      /// </summary>
      /// <param name="englishMessage"></param>
      /// <param name="locMessageKey"></param>
      /// <param name="errorType"></param>
      public UserErrorAttr(string englishMessage, string locMessageKey, ErrorClassificationType errorType)
      {
         EnglishMessage = englishMessage;
         LocMessageKey = locMessageKey;
         ErrorType = errorType;
      }
      #endregion


      #region Public Properties
      /// <summary>
      /// If we can't get a localized message, then we will display this message.
      /// </summary>
      public string EnglishMessage { get; set; }


      /// <summary>
      /// Resource ids are defined in file Strings.xx.xaml
      /// </summary>
      public string LocMessageKey { get; set; }


      /// <summary>
      /// When installer is completed, the title of the top label uses the classification type.
      /// </summary>
      public ErrorClassificationType ErrorType { get; set; }
      #endregion
   }
}
