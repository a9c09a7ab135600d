/*
 * Holds the settings of one outgoing message plus a recipient list, and hands them to SmtpClient
 * when Send is called. Callers set the server, sender and text parts through a constructor or the
 * properties, add addresses with AddRecipient, then call Send. Send builds a fresh MailMessage
 * from whatever the properties hold at that moment. The recipient list persists between sends, so
 * one instance can be sent again, or changed with RemoveRecipient and RemoveAllRecipients in
 * between. Failures in AddRecipient and Send are logged through the provider and reported as false
 * rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Mail;
using System.Reflection;
using System.Text;

namespace FuncLib
{
    /// <summary>
    ///     This component composes and sends e-mails through an SMTP server.
    /// </summary>
	public sealed class FLibMail
	{
        #region INTERNAL VARIABLES

        /// <summary>
        /// Recipient addresses in the order they were added; duplicates are kept, so an address
        /// added twice stays in the list twice.
        /// </summary>
        private readonly List<string> m_RecipientList;
        /// <summary>
        /// Used only for logging in the catch blocks, so it must not be null or a failure path
        /// itself throws.
        /// </summary>
        private readonly FLibProvider m_flibProvider;

        #endregion



        #region PROPERTIES

        /// <summary>
        ///     The SMTP server.
        /// </summary>
        public string Server { get; set; }

        /// <summary>
        ///     The SMTP username.
        /// </summary>
        public string Username { get; set; }

        /// <summary>
        ///     The SMTP password.
        /// </summary>
        public string Password { get; set; }

        /// <summary>
        ///     The e-mail subject.
        /// </summary>
        public string Subject { get; set; }

        /// <summary>
        ///     The e-mail header.
        /// </summary>
        public string Header { get; set; }

        /// <summary>
        ///     The e-mail body.
        /// </summary>
        public string Body { get; set; }

        /// <summary>
        ///     The e-mail footer.
        /// </summary>
        public string Footer { get; set; }

        /// <summary>
        ///     The e-mail sender.
        /// </summary>
        public string Sender { get; set; }

        /// <summary>
        ///     Whether the e-mail body is HTML or not.
        /// </summary>
        public bool IsBodyHtml { get; set; }

        /// <summary>
        ///     List containing e-mail recipients.
        /// </summary>
        public List<string> Recipients 
        { 
            // Returns the live list rather than a copy, so callers can add entries here that skip
            // AddRecipient's check; Send filters them again.
            get 
            { 
                return m_RecipientList ; 
            } 
        }

        #endregion



        #region CLASSES

        #region FLIBMAIL

		/// <summary>
		/// Each constructor creates an empty recipient list and leaves IsBodyHtml false. The
		/// shorter ones leave the omitted properties null, which Send treats as absent text parts
		/// or, for Sender, as a failure.
		/// </summary>
		public FLibMail(FLibProvider flibProvider)
		{
			JOoSTcUQYrhd3hbI7F.iehh7boeaNq3xAaFC6.aeV3M12AB();
            m_RecipientList = new List<string>();
            m_flibProvider = flibProvider;
			IsBodyHtml = false;
        }

		public FLibMail(FLibProvider flibProvider, string Server, string Sender) 
        {
			JOoSTcUQYrhd3hbI7F.iehh7boeaNq3xAaFC6.aeV3M12AB();
            m_RecipientList = new List<string>();
            m_flibProvider = flibProvider;
            this.Server = Server; 
            this.Sender = Sender;
            IsBodyHtml = false;
        }

        public FLibMail(FLibProvider flibProvider, string Server, string Sender, string Subject, string Body) 
        {
			JOoSTcUQYrhd3hbI7F.iehh7boeaNq3xAaFC6.aeV3M12AB();
            m_RecipientList = new List<string>();
            m_flibProvider = flibProvider;
            this.Server = Server; 
            this.Sender = Sender;
            this.Subject = Subject;
			this.Body = Body;
            IsBodyHtml = false;
        }

        /// <summary>
        /// Username and Password are used by Send only when Username passes the string check;
        /// otherwise the password is ignored and default credentials apply.
        /// </summary>
        public FLibMail(FLibProvider flibProvider, string Server, string Username, string Password, string Sender, string Subject, string Body) 
        {
			JOoSTcUQYrhd3hbI7F.iehh7boeaNq3xAaFC6.aeV3M12AB();
            m_RecipientList = new List<string>();
            m_flibProvider = flibProvider;
            this.Server = Server; 
            this.Username = Username;
            this.Password = Password;
            this.Sender = Sender;
            this.Subject = Subject;
			this.Body = Body;
            IsBodyHtml = false;
        }

		#endregion



        #region METHODS

        /// <summary>
        ///     Adds a new e-mail recipient.
        /// </summary>
        /// <param name="Recipient">Recipient e-mail.</param>
        /// <returns>Indicates whether the operation was successful.</returns>
        public bool AddRecipient( string Recipient )
        {
            // Captured before the try so the log entry names this method whatever fails.
            RuntimeMethodHandle methodHandle = MethodBase.GetCurrentMethod().MethodHandle;

            try
            {
                // An invalid address is turned into an exception and caught just below, so it
                // follows the same logging path as any other error; the call returns false without
                // changing the list.
                if ( FLibValidation.IsMailAddress( Recipient ) )
                {
                    m_RecipientList.Add( Recipient );
                    return true ;
                }
                else
                    throw new Exception( lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(-640158219 ^ -640176877) + Recipient ) ;
            }
            catch ( Exception ex )
            {
                m_flibProvider.Logging.LogEvent( methodHandle, ex.Message, ex.StackTrace, FLibErrorLevels.Error ) ;

                return false ;
            }
        }

        /// <summary>
        ///     Removes alls e-mail recipients.
        /// </summary>
        public void RemoveAllRecipients()
        {
            m_RecipientList.Clear() ;
        }

        /// <summary>
        ///     Removes an e-mail recipient.
        /// </summary>
        /// <param name="Recipient">Recipient e-mail.</param>
        public void RemoveRecipient( string Recipient )
        {
            // Removes only the first occurrence, compared by exact, case-sensitive string
            // equality; an address that is not in the list is ignored silently.
            m_RecipientList.Remove( Recipient ) ;
        }

        /// <summary>
        ///     Delivers the e-mail.
        /// </summary>
        /// <returns>Indicates whether the operation was successful.</returns>
		public bool Send()
		{
			RuntimeMethodHandle methodHandle = MethodBase.GetCurrentMethod().MethodHandle;

            // Client creation, message building and delivery all sit inside this block, so a bad
            // server name, an invalid Sender or a delivery error each end in the log and a false
            // result.
            try
            {
                using SmtpClient smtpClient = new SmtpClient(Server);

                // Handles no or default network credentials.
                if ( FLibValidation.IsString( Username ) )
                    smtpClient.Credentials = new NetworkCredential(Username, Password) ;
                else
                    smtpClient.Credentials = CredentialCache.DefaultNetworkCredentials ;

                using MailMessage mailMessage = new MailMessage() ;
                // A null or malformed Sender makes MailAddress throw here, before any recipient is
                // added.
                mailMessage.From = new MailAddress(Sender) ;

                // Adds valid recipients.
                foreach (string Recipient in m_RecipientList)
                    if (FLibValidation.IsMailAddress(Recipient))
                        mailMessage.To.Add(Recipient);

                // Creates the aggregated mail message body.
                string Body = string.Empty;

                // Header, Body and Footer are appended in that order, each followed by its own
                // separator; a part that fails the string check is skipped together with its
                // separator. With only Body set, the result is Body plus one separator. The local
                // Body shadows the property, which is why the property is read as this.Body.
                if (FLibValidation.IsString(Header))
                    Body = Body + Header + lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(-845271930 ^ -845253212);

                if (FLibValidation.IsString(this.Body))
                    Body = Body + this.Body + lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(2105563692 ^ 2105541390);

                if (FLibValidation.IsString(Footer))
                    Body = Body + Footer + lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(-892494047 << 5 ^ 1504951554);

                mailMessage.Subject = Subject ;
                mailMessage.IsBodyHtml = IsBodyHtml ;
                // The body is encoded as UTF-8 whether or not IsBodyHtml is set.
                mailMessage.BodyEncoding = Encoding.UTF8 ;
                mailMessage.Body = Body ;

                // If every listed address failed the check, To is empty and SmtpClient refuses to
                // send, which lands in the catch below.
                smtpClient.Send( mailMessage ) ;

                return true ;
            }
            catch ( Exception ex )
            {
                m_flibProvider.Logging.LogEvent( methodHandle, ex.Message, ex.StackTrace, FLibErrorLevels.Error ) ;

                return false ;
            }
		}

		#endregion

        #endregion
	}
}
