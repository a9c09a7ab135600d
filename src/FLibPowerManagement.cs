using System.Runtime.InteropServices;

namespace FuncLib
{
    /// <summary>
    ///     This component allows an application to lock the work station and logout a user.
    /// </summary>
	public sealed class FLibPowerManagement
    {
        #region INTERNAL VARIABLES

        private readonly FLibProvider m_flibProvider;

        #endregion



        #region METHODS

        /// <summary>
        ///     Locks the work station from which this application is executing.
        /// </summary>
		[DllImport("user32.dll", EntryPoint = "LockWorkStation")]
		public static extern void LockWorkStation() ; // ↳ http://msdn.microsoft.com/en-us/library/aa376871(v=vs.85).aspx

        /// <summary>
        ///     Logoffs the user whose session this application is executing within.
        /// </summary>
		[DllImport("user32.dll", EntryPoint = "ExitWindowsEx")]
		// This function requires the SE_SHUTDOWN_NAME privilege.
		public static extern int ExitWindowsEx( int uFlags, int dwReason ) ; // ↳ http://msdn.microsoft.com/en-us/library/aa376868(v=vs.85).aspx

        #endregion



        #region CLASSES

        #region FLIBPOWERMANAGEMENT

		/// <summary>
		/// Only stores the provider; LockWorkStation and ExitWindowsEx are static and need no
		/// instance.
		/// </summary>
		public FLibPowerManagement(FLibProvider funcLibProvider)
		{
			JOoSTcUQYrhd3hbI7F.iehh7boeaNq3xAaFC6.aeV3M12AB();
			m_flibProvider = funcLibProvider;
        }

		#endregion
        #endregion
	}
}
