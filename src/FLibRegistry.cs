using System;
using Microsoft.Win32;
using System.Security.AccessControl ;
using System.Reflection;

namespace FuncLib
{
    /// <summary>
    ///     This component allows an application to manages the local or remote computer Registry (CopyRegistryKey, CreateAndGetRegistryKey, Get and Set registry key and key values, Delete Registry key, GetRegistryValueKind, and check if registry key and key value exists).
    /// </summary>
    public sealed class FLibRegistry
	{
        #region INTERNAL VARIABLES

        private readonly FLibProvider m_flibProvider;

        #endregion



        #region METHODS

        #region COPYREGISTRYKEY

        /// <summary>
        ///     Copies a registry key from a source to a destination local or remote computer Registry.
        /// </summary>
        /// <param name="ComputerName">Remote computer name.</param>
        /// <param name="sourceFLibRegistryFolder">Source registry folder.</param>
        /// <param name="SourceRegistryPath">Source registry path.</param>
        /// <param name="targetFLibRegistryFolder">Destination registry folder.</param>
        /// <param name="TargetRegistryPath">Destination registry path.</param>
        /// <param name="SourceRegistryView">Source registry view.</param>
        /// <param name="TargetRegistryView">Destination registry view.</param>
        /// <returns>Indicates whether the operation was successful.</returns>
		public bool CopyRegistryKey(
			string ComputerName,
			FLibRegistryFolders sourceFLibRegistryFolder,
			string SourceRegistryPath,
			FLibRegistryFolders targetFLibRegistryFolder,
			string TargetRegistryPath,
			RegistryView SourceRegistryView = RegistryView.Default,
			RegistryView TargetRegistryView = RegistryView.Default
		)
        {
            // Merges into the target: same-named values are overwritten, existing target values
            // and subkeys not in the source are kept.
            RuntimeMethodHandle methodHandle = MethodBase.GetCurrentMethod().MethodHandle;

			try
			{
				using RegistryKey registryKey_SourceKey = GetRegistryKey(
					ComputerName,
					sourceFLibRegistryFolder,
					SourceRegistryPath,
					false,
					SourceRegistryView
				);

				// GetRegistryKey returns null both for a missing path and for a failure it has
				// already logged.
				if ( registryKey_SourceKey == null )
                    throw new Exception(lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(-1187727031 ^ -36969009 ^ 1157563752)) ;

				using RegistryKey registryKey_DestinationKey = CreateAndGetRegistryKey(
					ComputerName, 
					targetFLibRegistryFolder, 
					TargetRegistryPath,
					TargetRegistryView
				);

				if ( registryKey_DestinationKey == null )
					throw new Exception(lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(~469541521 ^ -469563584)) ;

				// RecurseCopyRegistryKey has no catch, so an error partway leaves a partial copy
				// and lands in the catch below.
				RecurseCopyRegistryKey(
					registryKey_SourceKey, 
					registryKey_DestinationKey
				);

				// Closed explicitly on success; the using declarations dispose them again at the
				// end of scope.
				registryKey_DestinationKey.Close();
				registryKey_SourceKey.Close();

				return true;
			}
			catch ( Exception ex )
            {
                m_flibProvider.Logging.LogEvent( methodHandle, ex.Message, ex.StackTrace, FLibErrorLevels.Error ) ;

                return false ;
            }
        }

        #endregion

        #region CREATEANDGETREGISTRYKEY

		/// <summary>
		///     Creates (if not exists) and gets a local or remote computer Registry key.
		/// </summary>
		/// <param name="ComputerName">Remote computer name.</param>
		/// <param name="fLibRegistryFolder">Registry folder.</param>
		/// <param name="RegistryPath">Registry path.</param>
		/// <param name="registryView">Registry view.</param>
		/// <returns>RegistryKey containing the registry information.</returns>
		internal RegistryKey CreateAndGetRegistryKey(
			string ComputerName,
			FLibRegistryFolders fLibRegistryFolder,
			string RegistryPath,
			RegistryView registryView = RegistryView.Default
		)
		{
			RuntimeMethodHandle methodHandle = MethodBase.GetCurrentMethod().MethodHandle;
			try
			{
				// Tries to open the key writable first; only when that gives null is the path
				// created.
				RegistryKey registryKey = GetRegistryKey(
					ComputerName,
					fLibRegistryFolder,
					RegistryPath,
					true,
					registryView
				);

				// A folder value outside the five cases leaves the key null, so callers get null
				// without an error being logged.
				if ( registryKey == null ) 
					switch ( fLibRegistryFolder ) 
					{
						case FLibRegistryFolders.HKEY_CLASSES_ROOT:
							// CreateSubKey also opens a key that already exists, so a null from
							// the first attempt because of an error still ends up here.
							registryKey = RegistryKey.OpenRemoteBaseKey(RegistryHive.ClassesRoot, ComputerName, registryView ).CreateSubKey( RegistryPath ) ;
							break;

						case FLibRegistryFolders.HKEY_CURRENT_CONFIG:
							registryKey = RegistryKey.OpenRemoteBaseKey(RegistryHive.CurrentConfig, ComputerName, registryView ).CreateSubKey( RegistryPath );
							break;

						case FLibRegistryFolders.HKEY_CURRENT_USER:
							registryKey = RegistryKey.OpenRemoteBaseKey(RegistryHive.CurrentUser, ComputerName, registryView ).CreateSubKey( RegistryPath );
							break;

						case FLibRegistryFolders.HKEY_LOCAL_MACHINE:
							registryKey = RegistryKey.OpenRemoteBaseKey(RegistryHive.LocalMachine, ComputerName, registryView ).CreateSubKey( RegistryPath );
							break;

						case FLibRegistryFolders.HKEY_USERS:
							registryKey = RegistryKey.OpenRemoteBaseKey(RegistryHive.Users, ComputerName, registryView ).CreateSubKey( RegistryPath );
							break;
				}

				return registryKey;
			}
			catch ( Exception ex )
			{
				m_flibProvider.Logging.LogEvent( methodHandle, ex.Message, ex.StackTrace, FLibErrorLevels.Error ) ;

				return null;
			}
		}

		#endregion

        #region GETREGISTRYKEY

		/// <summary>
		///     Gets a local or remote computer Registry key.
		/// </summary>
		/// <param name="ComputerName">Remote computer name.</param>
		/// <param name="fLibRegistryFolder">Registry folder.</param>
		/// <param name="RegistryPath">Registry path.</param>
		/// <param name="Writable">Whether the key is writable or not.</param>
		/// <param name="registryView">Registry view.</param>
		/// <returns>RegistryKey containing the registry information.</returns>
		public RegistryKey GetRegistryKey(
			string ComputerName,
			FLibRegistryFolders fLibRegistryFolder,
			string RegistryPath,
			bool Writable,
			RegistryView registryView = RegistryView.Default
		)
		{
			// The remote API is used even for local access; the local overloads pass
			// Environment.MachineName as the computer name.
			RuntimeMethodHandle methodHandle = MethodBase.GetCurrentMethod().MethodHandle;

			RegistryKey registryKey = null;

			try
			{
				switch ( fLibRegistryFolder ) 
				{
					case FLibRegistryFolders.HKEY_CLASSES_ROOT:
						// OpenSubKey returns null for a missing path. Access or connection errors
						// throw and are logged below.
						registryKey = RegistryKey.OpenRemoteBaseKey(RegistryHive.ClassesRoot, ComputerName, registryView ).OpenSubKey( RegistryPath, Writable );
					break;

					case FLibRegistryFolders.HKEY_CURRENT_CONFIG:
						registryKey = RegistryKey.OpenRemoteBaseKey(RegistryHive.CurrentConfig, ComputerName, registryView ).OpenSubKey( RegistryPath, Writable );
					break;

					case FLibRegistryFolders.HKEY_CURRENT_USER:
						registryKey = RegistryKey.OpenRemoteBaseKey(RegistryHive.CurrentUser, ComputerName, registryView ).OpenSubKey( RegistryPath, Writable );
					break;

					case FLibRegistryFolders.HKEY_LOCAL_MACHINE:
						registryKey = RegistryKey.OpenRemoteBaseKey(RegistryHive.LocalMachine, ComputerName, registryView ).OpenSubKey( RegistryPath, Writable );
					break;

					case FLibRegistryFolders.HKEY_USERS:
						registryKey = RegistryKey.OpenRemoteBaseKey(RegistryHive.Users, ComputerName, registryView ).OpenSubKey( RegistryPath, Writable );
					break;
				}

				return registryKey;
			}
			catch ( Exception ex )
			{
				m_flibProvider.Logging.LogEvent( methodHandle, ex.Message, ex.StackTrace, FLibErrorLevels.Error ) ;

				return null;
			}
		}

        #endregion

        #region GETREGISTRYVALUE

        /// <summary>
        ///     Gets the registry value of a given local registry key.
        /// </summary>
        /// <param name="fLibRegistryFolder">Registry folder.</param>
        /// <param name="RegistryPath">Registry path.</param>
        /// <param name="RegistryKey">Registry key name.</param>
        /// <param name="registryView">Registry view.</param>
        /// <returns>String containing the registry key.</returns>
		public string GetRegistryValue(
			FLibRegistryFolders fLibRegistryFolder,
			string RegistryPath,
			string RegistryKey,
			RegistryView registryView = RegistryView.Default
		)
		{
			return GetRegistryValue(Environment.MachineName, fLibRegistryFolder, RegistryPath, RegistryKey, registryView);
        }

        /// <summary>
        ///     Gets the registry value of a given local or remote computer registry key.
        /// </summary>
        /// <param name="ComputerName">Remote computer name.</param>
        /// <param name="fLibRegistryFolder">Registry folder.</param>
        /// <param name="RegistryPath">Registry path.</param>
        /// <param name="RegistryKey">Registry key name.</param>
        /// <param name="registryView">Registry view.</param>
        /// <returns>String containing the registry key.</returns>
		public string GetRegistryValue(
			string ComputerName,
			FLibRegistryFolders fLibRegistryFolder,
			string RegistryPath,
			string RegistryKey,
			RegistryView registryView = RegistryView.Default
		)
		{
			// GetRegistryKey is outside the try because it catches and logs its own errors.
			RuntimeMethodHandle methodHandle = MethodBase.GetCurrentMethod().MethodHandle;

			string s_Value = string.Empty;

			using RegistryKey registryKey = GetRegistryKey(
				ComputerName,
				fLibRegistryFolder,
				RegistryPath,
				false,
				registryView
			);

			try
			{
				// Returns the value if existing, empty otherwise.
				if ( registryKey != null ) 
				{
					// GetValueKind throws when the value name does not exist, so a missing value
					// is logged and returns empty.
					RegistryValueKind valueKind = registryKey.GetValueKind( RegistryKey );

					// ToString on string[] or byte[] gives the type name, not the content, so
					// these kinds return empty. A DWord of 10 gives "10".
					if ( valueKind != RegistryValueKind.MultiString && valueKind != RegistryValueKind.Binary )
						s_Value = registryKey.GetValue(
							RegistryKey
						).ToString();
					else
						s_Value = string.Empty;

					registryKey.Close();
				}
			}
			catch ( Exception ex )
			{
				m_flibProvider.Logging.LogEvent( methodHandle, ex.Message, ex.StackTrace, FLibErrorLevels.Error ) ;

				s_Value = string.Empty;
			}

			return s_Value;
		}

        #endregion

        #region GETREGISTRYVALUEKIND
        /// <summary>
        ///     Gets the registry value kind of a given local registry value name.
        /// </summary>
        /// <param name="fLibRegistryFolder">Registry folder.</param>
        /// <param name="RegistryPath">Registry path.</param>
        /// <param name="RegistryValue">Registry value name.</param>
        /// <param name="registryView">Registry view.</param>
        /// <returns>RegistryValueKind containing the registry value kind.</returns>
		public RegistryValueKind GetRegistryValueKind(
			FLibRegistryFolders fLibRegistryFolder,
			string RegistryPath,
			string RegistryValue,
			RegistryView registryView = RegistryView.Default
		)
		{
			return GetRegistryValueKind(
				Environment.MachineName,
				fLibRegistryFolder,
				RegistryPath,
				RegistryValue,
				registryView
			);
		}
		/// <summary>
		///     Gets the registry value kind of a given local or remote computer registry value name.
		/// </summary>
		/// <param name="ComputerName">Remote computer name.</param>
		/// <param name="fLibRegistryFolder">Registry folder.</param>
		/// <param name="RegistryPath">Registry path.</param>
		/// <param name="RegistryValue">Registry value name.</param>
		/// <param name="registryView">Registry view.</param>
		/// <returns>RegistryValueKind containing the registry value kind.</returns>
        public RegistryValueKind GetRegistryValueKind(
			string ComputerName,
			FLibRegistryFolders fLibRegistryFolder,
			string RegistryPath,
			string RegistryValue,
			RegistryView registryView = RegistryView.Default
		)
        {
            // Unknown means the path or value is missing or the read failed. A missing path makes
            // GetValueKind throw on null.
            RuntimeMethodHandle methodHandle = MethodBase.GetCurrentMethod().MethodHandle;

			try
			{
                using RegistryKey registryKey = GetRegistryKey(
					ComputerName,
					fLibRegistryFolder,
					RegistryPath,
					false,
					registryView
				);
				return registryKey.GetValueKind(
					RegistryValue
				);
			}
			catch ( Exception ex)
			{
                m_flibProvider.Logging.LogEvent( methodHandle, ex.Message, ex.StackTrace, FLibErrorLevels.Error ) ;

                return RegistryValueKind.Unknown;
			}
        }

		#endregion

        #region RECURSECOPYREGISTRYKEY

		/// <summary>
		///     Recursively copies registry keys and values of a local or remote computer Registry key.
		/// </summary>
		/// <param name="sourceKey">Source registry key.</param>
		/// <param name="destinationKey">Destination registry key.</param>
		internal static void RecurseCopyRegistryKey(RegistryKey sourceKey, RegistryKey destinationKey)
		{
			// Values are copied before subkeys, depth-first.
			foreach ( string Value in sourceKey.GetValueNames() ) 
			{
				// An expandable string is copied as it is stored, with its variables unexpanded.
				object obj = sourceKey.GetValue( Value, null, RegistryValueOptions.DoNotExpandEnvironmentNames ) ;
				// The kind is read separately so the copy keeps the source type instead of one
				// inferred from the boxed object.
				RegistryValueKind valueKind = sourceKey.GetValueKind( Value ) ;
				destinationKey.SetValue( Value, obj, valueKind ) ;
			}

			foreach ( string SubKeyName in sourceKey.GetSubKeyNames() ) 
			{
				using RegistryKey subSourceKey = sourceKey.OpenSubKey( SubKeyName ) ;
				using RegistryKey subDestinationKey = destinationKey.CreateSubKey( SubKeyName ) ;
				// Recursion depth equals the nesting depth below the source key; source subkeys
				// are opened read-only.
				RecurseCopyRegistryKey( subSourceKey, subDestinationKey ) ;
				subSourceKey.Close() ;
				subDestinationKey.Close() ;
			}
		}
		#endregion

        #region REGISTRYKEYEXISTS

		/// <summary>
        ///     Checks if the registry value of a given local registry key is nullable (doesnt exists).
        /// </summary>
        /// <param name="fLibRegistryFolder">Registry folder.</param>
        /// <param name="RegistryPath">Registry path.</param>
        /// <param name="RegistryKey">Registry key name.</param>
        /// <param name="registryView">Registry view.</param>
        /// <returns>Whether the value is not nullable (exists) or not.</returns>
		public bool RegistryKeyExists(
			FLibRegistryFolders fLibRegistryFolder,
			string RegistryPath,
			string RegistryKey,
			RegistryView registryView = RegistryView.Default
		)
		{
			return RegistryKeyExists(
				Environment.MachineName,
				fLibRegistryFolder,
				RegistryPath,
				RegistryKey,
				registryView
			);
		}
		/// <summary>
		///     Checks if the registry value of a given local or remote computer registry key is nullable (doesnt exists).
		/// </summary>
		/// <param name="ComputerName">Remote computer name.</param>
		/// <param name="fLibRegistryFolder">Registry folder.</param>
		/// <param name="RegistryPath">Registry path.</param>
		/// <param name="RegistryKey">Registry key name.</param>
		/// <param name="registryView">Registry view.</param>
		/// <returns>Whether the value is not nullable (exists) or not.</returns>
		public bool RegistryKeyExists(
			string ComputerName,
			FLibRegistryFolders fLibRegistryFolder,
			string RegistryPath,
			string RegistryKey,
			RegistryView registryView = RegistryView.Default
		)
		{
			RuntimeMethodHandle methodHandle = MethodBase.GetCurrentMethod().MethodHandle;

			try
			{
				// Any value that is there exists, whatever its kind or content.
				using RegistryKey registryKey = GetRegistryKey(
					ComputerName,
					fLibRegistryFolder,
					RegistryPath,
					false,
					registryView
				);
				// GetValue returns null only for a missing value, so an empty string value still
				// counts as existing.
				return registryKey != null && registryKey.GetValue( RegistryKey ) != null;
			}
			catch ( Exception ex )
			{
				m_flibProvider.Logging.LogEvent( methodHandle, ex.Message, ex.StackTrace, FLibErrorLevels.Error ) ;

				return false ;
			}
        }

        #endregion

        #region REGISTRYPATHEXISTS

        /// <summary>
        ///     Checks whether the registry path exists or not locally.
        /// </summary>
        /// <param name="fLibRegistryFolder">Registry folder.</param>
        /// <param name="RegistryPath">Registry path.</param>
        /// <param name="registryView">Registry view.</param>
        /// <returns>Whether exists or not.</returns>
		public bool RegistryPathExists(
			FLibRegistryFolders fLibRegistryFolder,
			string RegistryPath,
			RegistryView registryView = RegistryView.Default
		)
		{
			return RegistryPathExists(
				Environment.MachineName,
				fLibRegistryFolder,
				RegistryPath,
				registryView
			);
		}
		/// <summary>
		///     Checks whether the registry path exists or not in the local or remote computer.
		/// </summary>
		/// <param name="ComputerName">Remote computer name.</param>
		/// <param name="fLibRegistryFolder">Registry folder.</param>
		/// <param name="RegistryPath">Registry path.</param>
		/// <param name="registryView">Registry view.</param>
		/// <returns>Whether exists or not.</returns>
		public bool RegistryPathExists(
			String ComputerName,
			FLibRegistryFolders fLibRegistryFolder,
			String RegistryPath,
			RegistryView registryView = RegistryView.Default
		)
		{
			// A read-only open is enough to test existence. Access denied is logged and reported
			// as false, like a missing path.
			RuntimeMethodHandle methodHandle = MethodBase.GetCurrentMethod().MethodHandle;

			try
			{
				RegistryKey registryKey = GetRegistryKey(
					ComputerName,
					fLibRegistryFolder,
					RegistryPath,
					false,
					registryView
				);

				if ( registryKey == null )
					return false;

				// The key is needed only for the test, so it is closed at once.
				registryKey.Close() ;

				return true ;
			}
			catch ( Exception ex )
			{
				m_flibProvider.Logging.LogEvent( methodHandle, ex.Message, ex.StackTrace, FLibErrorLevels.Error ) ;

				return false ;
			}
        }

        #endregion

        #region SETREGISTRYVALUE

        /// <summary>
        ///     Sets the registry value for a registry key (using String as ValueKind), creates the key if it does not exist.
        /// </summary>
        /// <param name="fLibRegistryFolder">Registry folder.</param>
        /// <param name="RegistryPath">Registry path.</param>
        /// <param name="RegistryKey">Registry key name.</param>
        /// <param name="RegistryValue">Registry value.</param>
        /// <param name="ValueKind">Value kind.</param>
        /// <param name="registryView">Registry view.</param>
        /// <returns>Indicates whether the operation was successful or not.</returns>
		public bool SetRegistryValue(
			FLibRegistryFolders fLibRegistryFolder,
			string RegistryPath,
			string RegistryKey,
			string RegistryValue,
			RegistryValueKind ValueKind,
			RegistryView registryView = RegistryView.Default
		)
        {
			// The string is passed on as an object; ValueKind, not the string type, decides how it
			// is stored.
			return SetRegistryValue(
				Environment.MachineName,
				fLibRegistryFolder,
				RegistryPath,
				RegistryKey,
				RegistryValue,
				ValueKind,
				registryView
			);
        }
		/// <summary>
		///     Sets the registry value for a registry key (using Object as ValueKind), creates the key if it does not exist.
		/// </summary>
		/// <param name="ComputerName">Remote computer name.</param>
		/// <param name="fLibRegistryFolder">Registry folder.</param>
		/// <param name="RegistryPath">Registry path.</param>
		/// <param name="RegistryKey">Registry key name.</param>
		/// <param name="RegistryValue">Registry value.</param>
		/// <param name="ValueKind">Value kind.</param>
		/// <param name="registryView">Registry view.</param>
		/// <returns>Indicates whether the operation was successful or not.</returns>
		public bool SetRegistryValue(
			string ComputerName,
			FLibRegistryFolders fLibRegistryFolder,
			string RegistryPath,
			string RegistryKey,
			object RegistryValue,
			RegistryValueKind ValueKind,
			RegistryView registryView = RegistryView.Default
		)
		{
			RuntimeMethodHandle methodHandle = MethodBase.GetCurrentMethod().MethodHandle;

			bool success = false ;

			// Called outside the try because it logs its own errors. It creates the path if
			// missing, so the key can exist even if SetValue then fails.
			RegistryKey registryKey = CreateAndGetRegistryKey(
				ComputerName,
				fLibRegistryFolder,
				RegistryPath,
				registryView
			);

			try
			{
				// A null key gives false without a log entry here.
				if ( registryKey != null ) 
				{
					registryKey.SetValue(
						RegistryKey,
						RegistryValue,
						ValueKind
					);

					registryKey.Close() ;

					success = true ;
				}
			}
			catch ( Exception ex )
			{
				m_flibProvider.Logging.LogEvent( methodHandle, ex.Message, ex.StackTrace, FLibErrorLevels.Error ) ;

				success = false ;
			}

			return success;
		}

		#endregion

        #endregion

        #region CLASSES

        #region FLIBREGISTRY

		public FLibRegistry( FLibProvider funcLibProvider )
		{
			JOoSTcUQYrhd3hbI7F.iehh7boeaNq3xAaFC6.aeV3M12AB();
			m_flibProvider = funcLibProvider;
        }

		#endregion
        #endregion
	}
}
