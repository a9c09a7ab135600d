using System;
using System.Reflection;
using System.Data;
using System.Management;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using System.Web;
using System.Linq;
using System.Diagnostics;
using System.Diagnostics.Eventing.Reader;
using System.ServiceModel.Configuration;
using FuncLib;

namespace FuncLib
{
    /// <summary>
    /// Utility class that provides common functionalities for working with WMI.
    /// </summary>
    public sealed class FLibWMIProvider
    {
        private readonly FLibProvider m_flibProvider;
        private bool m_UseKerberosAuthentication;
        private ManagementScope m_managementScope;

        //********************
        //* public functions *
        //********************

        /// <summary>
        /// Initializes a new instance of the WMIProvider class.
        /// </summary>
        /// <param name="funcLibProvider">Provides general methods and properties like Logging etc</param>
        /// <remarks>The most compatible authentification method is used by default.
        /// Currently, Kerberos is used first, NTLM as fallback.</remarks>
        public FLibWMIProvider(FLibProvider funcLibProvider)
        {
            // Kerberos first is the default; no connection is made until a Connect overload is
            // called.
            m_UseKerberosAuthentication = true;
            m_flibProvider = funcLibProvider;
        }

        /// <summary>
        /// Initializes a new instance of the WMIProvider class using the specified namespace.
        /// </summary>
        /// <param name="funcLibProvider">Provides general methods and properties like Logging etc</param>
        /// <param name="NameSpace">The namespace against which the methods works.</param>
        public FLibWMIProvider(FLibProvider funcLibProvider, string NameSpace, bool useKerberosAuthentication)
        {
            m_UseKerberosAuthentication = true;
            m_flibProvider = funcLibProvider;

            // Set before Connect, so passing false connects with NTLM straight away and makes no
            // Kerberos attempt.
            m_UseKerberosAuthentication = useKerberosAuthentication;

            this.Connect(NameSpace);
        }

        /// <summary>
        /// Initializes a new instance of the WMIProvider class using the specified namespace.
        /// </summary>
        /// <param name="funcLibProvider">Provides general methods and properties like Logging etc</param>
        /// <param name="NameSpace">The namespace against which the methods works.</param>
        public FLibWMIProvider(FLibProvider funcLibProvider, string NameSpace)
        {
            m_UseKerberosAuthentication = true;
            m_flibProvider = funcLibProvider;

            this.Connect(NameSpace);
        }

        public FLibWMIProvider(FLibProvider funcLibProvider, ManagementScope managementScope)
        {
            m_UseKerberosAuthentication = true;
            m_flibProvider = funcLibProvider;

            Connect(managementScope);
            this.CurrentManagementScope = managementScope;
        }

        public FLibWMIProvider(FLibProvider funcLibProvider, string NameSpace, string UserName, string Password, bool useKerberosAuthentication)
        {
            m_UseKerberosAuthentication = true;
            m_flibProvider = funcLibProvider;

            // As above, the chosen method is in place before connecting with the given
            // credentials.
            m_UseKerberosAuthentication = useKerberosAuthentication;

            this.Connect(NameSpace, UserName, Password);
        }

        public FLibWMIProvider(FLibProvider funcLibProvider, string NameSpace, string UserName, string Password)
        {
            m_UseKerberosAuthentication = true;
            m_flibProvider = funcLibProvider;

            this.Connect(NameSpace, UserName, Password);
        }

        /// <summary>
        /// Use Kerberos authentication (Default: true; if set to false, NTLM is used)
        /// </summary>
        public bool UseKerberosAuthentication
        {
            get
            {
                return m_UseKerberosAuthentication;
            }
            set
            {
                // Changing this does not reconnect; it takes effect at the next Connect with a
                // namespace. A failed Kerberos connect sets it to false.
                m_UseKerberosAuthentication = value;
            }
        }

        /// <summary>
        /// Tries the current method first. If Kerberos was on and connecting fails, it switches to
        /// NTLM and retries once. The switch is kept in m_UseKerberosAuthentication, so later
        /// Connect calls on this instance start with NTLM. An exception from the retry reaches the
        /// caller.
        /// </summary>
        public void Connect(string NameSpace)
        {
            try
            {
                this.CurrentManagementScope = new ManagementScope(NameSpace, FLibHelper.GetConnectionOptions(m_UseKerberosAuthentication, NameSpace, false, m_flibProvider));
                this.CurrentManagementScope.Connect();
            }
            catch
            {
                // When Kerberos was already off, there is nothing to retry and the first failure
                // reaches the caller.
                if (m_UseKerberosAuthentication == true)
                {
                    m_UseKerberosAuthentication = false;
                    this.CurrentManagementScope = new ManagementScope(NameSpace, FLibHelper.GetConnectionOptions(m_UseKerberosAuthentication, NameSpace, false, m_flibProvider));
                    this.CurrentManagementScope.Connect();
                }
                else
                {
                    throw;
                }
            }
        }

        public static void Connect(ManagementScope managementScope)
        {
            // A null scope is ignored.
            if (managementScope != null)
            {
                managementScope.Connect();
            }
        }

        /// <summary>
        /// Connect WMI
        /// </summary>
        /// <param name="NameSpace">WMI Namespace</param>
        /// <param name="UserName"></param>
        /// <param name="Password"></param>
        public void Connect(string NameSpace, string UserName, string Password)
        {
            // A null or empty namespace does nothing and leaves the current scope as it was.
            if (FLibValidation.IsString(NameSpace))
            {
                try
                {
                    ConnectionOptions con = FLibHelper.GetConnectionOptions(m_UseKerberosAuthentication, NameSpace, false, m_flibProvider);

                    // Credentials are set only for a non-empty user name; otherwise the options
                    // stay as GetConnectionOptions returned them.
                    if (FLibValidation.IsString(UserName))
                    {
                        con.Username = UserName;
                        con.Password = Password;
                    }

                    this.CurrentManagementScope = new ManagementScope(NameSpace, con);
                    this.CurrentManagementScope.Connect();
                }
                catch
                {
                    if (m_UseKerberosAuthentication == true)
                    {
                        m_UseKerberosAuthentication = false;
                        // The options are built again for NTLM and the credentials applied to them
                        // again.
                        ConnectionOptions con = FLibHelper.GetConnectionOptions(m_UseKerberosAuthentication, NameSpace, false, m_flibProvider);

                        if (FLibValidation.IsString(UserName))
                        {
                            con.Username = UserName;
                            con.Password = Password;
                        }

                        this.CurrentManagementScope = new ManagementScope(NameSpace, con);
                        this.CurrentManagementScope.Connect();
                    }
                    else
                    {
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Connect WMI
        /// </summary>
        public void Connect()
        {
            // Throws NullReferenceException when no scope has been set yet, as after the
            // single-argument constructor.
            this.CurrentManagementScope.Connect();
        }

        /// <summary>
        /// Get current ManagementScope
        /// </summary>
        public ManagementScope CurrentManagementScope
        {
            get
            {
                return m_managementScope;
            }
            set
            {
                m_managementScope = value;
            }
        }

        /// <summary>
        /// Provides the ability to delete the result of a WMI query.
        /// </summary>
        /// <param name="WMIQuery">A valide WMI query in WQL</param>
        public void DeleteQueryResults(string WMIQuery)
        {
            // Objects are deleted one by one as they are enumerated; if one Delete throws, the
            // ones before it stay deleted.
            foreach (ManagementObject MO in this.ExecuteQuery(WMIQuery))
            {
                MO.Delete();
            }
        }

        /// <summary>
        /// Provides the ability to delete the result of a WMI query.
        /// </summary>
        /// <param name="NameSpace">A valide WMI namespace</param>
        /// <param name="WMIQuery">A valide WMI query in WQL</param>
        public void DeleteQueryResults(string NameSpace, string WMIQuery)
        {
            // The namespace is written into the current scope's path before the query runs.
            this.CurrentManagementScope.Path.NamespacePath = NameSpace;
            foreach (ManagementObject MO in this.ExecuteQuery(WMIQuery))
            {
                MO.Delete();
            }
        }

        /// <summary>
        /// Invokes the specified method of the WMI class.
        /// </summary>
        /// <param name="WMIPath">Path to a WMI class that should include the method.</param>
        /// <param name="Method">The method to execute.</param>
        /// <param name="inParams">ManagementBaseObject that represents the input parameters to the method.</param>
        /// <returns>ManagementBaseObject that represents the method's output parameters.</returns>
        public ManagementBaseObject ExecuteMethod(string WMIPath, string Method, ManagementBaseObject inParams)
        {
            ManagementClass MC = this.GetManagementClass(WMIPath);
            // Get binds the class, so a wrong path or class name fails here, before InvokeMethod.
            MC.Get();
            // Invoked with plain InvokeMethodOptions, without the context headers that
            // GetInvokeMethodOptions adds.
            return MC.InvokeMethod(Method, inParams, new InvokeMethodOptions());
        }

        /// <summary>
        /// Invokes the specified method of the WMI class.
        /// </summary>
        /// <param name="WMIPath">Path to a WMI class that should include the method.</param>
        /// <param name="Method">The method to execute.</param>
        /// <returns>ManagementBaseObject that represents the method's output parameters.</returns>
        public ManagementBaseObject ExecuteMethod(string WMIPath, string Method)
        {
            ManagementClass MC = this.GetManagementClass(WMIPath);
            MC.Get();
            // Input parameters come straight from the method definition, so every argument is left
            // at its default. This suits methods that need no input.
            ManagementBaseObject inParams = MC.GetMethodParameters(Method);
            return MC.InvokeMethod(Method, inParams, new InvokeMethodOptions());
        }

        /// <summary>
        /// Invokes the specified method of the WMI class.
        /// </summary>
        /// <param name="WMIClass">WMI class that should include the method.</param>
        /// <param name="Method">The method to execute.</param>
        /// <returns>ManagementBaseObject that represents the method's output parameters.</returns>
        public static ManagementBaseObject ExecuteMethod(ManagementObject WMIClass, string Method)
        {
            // A null object returns null instead of throwing.
            if (WMIClass != null)
            {
                WMIClass.Get();
                ManagementBaseObject inParams = WMIClass.GetMethodParameters(Method);
                return WMIClass.InvokeMethod(Method, inParams, new InvokeMethodOptions());
            }

            return null;
        }

        /// <summary>
        /// Invokes the specified method of the WMI class.
        /// </summary>
        /// <param name="WMIClass">WMI class that should include the method.</param>
        /// <param name="Method">The method to execute.</param>
        /// <param name="inParams">ManagementBaseObject that represents the input parameters to the method.</param>
        /// <returns>ManagementBaseObject that represents the method's output parameters.</returns>
        public static ManagementBaseObject ExecuteMethod(ManagementObject WMIClass, string Method, ManagementBaseObject inParams)
        {
            if (WMIClass != null)
            {
                WMIClass.Get();
                return WMIClass.InvokeMethod(Method, inParams, new InvokeMethodOptions());
            }

            return null;
        }

        /// <summary>
        /// Gets the result of a WMI query.
        /// </summary>
        /// <param name="WMIQuery">A valide WMI query in WQL</param>
        /// <returns>ManagementObjectCollection</returns>
        public ManagementObjectCollection ExecuteQuery(string WMIQuery)
        {
            ManagementObjectSearcher OS = new ManagementObjectSearcher(this.CurrentManagementScope, new ObjectQuery(WMIQuery));
            return OS.Get();
        }

        /// <summary>
        /// Gets the result of a WMI query.
        /// </summary>
        /// <param name="WMIQuery">A valide WMI query in WQL</param>
        /// <param name="EnumOptions">The query result can be retrieved all at once, or can be enumerated incrementally.</param>
        /// <returns>ManagementObjectCollection</returns>
        public ManagementObjectCollection ExecuteQuery(string WMIQuery, EnumerationOptions EnumOptions)
        {
            ManagementObjectSearcher OS = new ManagementObjectSearcher(this.CurrentManagementScope, new ObjectQuery(WMIQuery), EnumOptions);
            return OS.Get();
        }

        /// <summary>
        /// Provides a helper function to create/initialize a default InvokeMethodOptions object.
        /// </summary>
        /// <returns>Initialized InvokeMethodOptions object.</returns>
        public static InvokeMethodOptions GetInvokeMethodOptions()
        {
            // Same context headers as GetObjectGetOptions and GetPutOptions; keep the three in
            // step.
            ManagementNamedValueCollection OptionsHeader = new ManagementNamedValueCollection();
            OptionsHeader.Add(Resources.LangResources.WMI_NamedValueApplication, FLibHelper.GetApplicationInfo());
            OptionsHeader.Add(Resources.LangResources.WMI_NamedValueRequestingMachine,
                System.Environment.MachineName
                + Resources.LangResources.WMI_Delimiter + FLibHelper.GetRequestingUser()
                + Resources.LangResources.WMI_ThreadText);


            // InfiniteTimeout lets a method call wait with no time limit.
            return new InvokeMethodOptions(OptionsHeader, System.Management.ManagementOptions.InfiniteTimeout);
        }

        /// <summary>
        /// Gets the DataTable of the specified WMI query.
        /// </summary>
        /// <param name="WMIQuery">A valide WMI query in WQL</param>
        /// <returns>Management DataTable</returns>
        public DataTable GetManagementDatatable(string WMIQuery)
        {
            DataTable dt = new DataTable();

            // A null query throws here.
            WMIQuery = WMIQuery.Trim();

            // An exception in this block, such as a value its column cannot take, reaches the
            // caller: no table is returned as if it were complete.
            ObjectQuery managementObjectQuery = new ObjectQuery(WMIQuery);
            ManagementObjectSearcher managementObjectSearcher = new ManagementObjectSearcher(this.CurrentManagementScope, managementObjectQuery);

            foreach (ManagementObject managementObject in managementObjectSearcher.Get())
            {
                PropertyDataCollection managementPropertyDataCollection = managementObject.Properties;
                // Columns come from the first object only. Properties of other CIM types, such
                // as Real32, Real64 or Reference, get no column and are dropped from every
                // row.
                if (dt.Columns.Count == 0)
                {
                    foreach (PropertyData managementPropertyData in managementPropertyDataCollection)
                    {
                        if (managementPropertyData.Type == CimType.String)
                        {
                            dt.Columns.Add(managementPropertyData.Name, typeof(string));
                        }
                        else if (managementPropertyData.Type == CimType.Boolean)
                        {
                            dt.Columns.Add(managementPropertyData.Name, typeof(bool));
                        }
                        else if (managementPropertyData.Type == CimType.DateTime)
                        {
                            dt.Columns.Add(managementPropertyData.Name, typeof(DateTime));
                        }
                        else if (managementPropertyData.Type == CimType.UInt8 || managementPropertyData.Type == CimType.UInt16 || managementPropertyData.Type == CimType.UInt32 || managementPropertyData.Type == CimType.UInt64)
                        {
                            // Every unsigned width widens to UInt64 and every signed width to
                            // Int64, so a UInt8 and a UInt32 property land in columns of the
                            // same type.
                            dt.Columns.Add(managementPropertyData.Name, typeof(UInt64));
                        }
                        else if (managementPropertyData.Type == CimType.SInt8 || managementPropertyData.Type == CimType.SInt16 || managementPropertyData.Type == CimType.SInt32 || managementPropertyData.Type == CimType.SInt64)
                        {
                            dt.Columns.Add(managementPropertyData.Name, typeof(Int64));
                        }
                    }
                }

                DataRow managementDataRow = dt.NewRow();

                for (int i = 0; i < dt.Columns.Count; i++)
                {
                    // A null property value leaves the cell as DBNull.
                    if (dt.Columns[i].DataType.FullName == "System.String" && managementObject.GetPropertyValue(dt.Columns[i].ColumnName) != null)
                    {
                        // String arrays are joined with ", " after each element is trimmed,
                        // e.g. { " a", "b " } becomes "a, b".
                        if (managementObject.GetPropertyValue(dt.Columns[i].ColumnName).GetType().FullName == "System.String[]")
                        {
                            managementDataRow[dt.Columns[i].ColumnName] = string.Empty;
                            string[] data = (String[])managementObject.GetPropertyValue(dt.Columns[i].ColumnName);
                            for (int j = 0; j < data.Length; j++)
                            {
                                managementDataRow[dt.Columns[i].ColumnName] += data[j].Trim();
                                if (j < data.Length - 1)
                                {
                                    managementDataRow[dt.Columns[i].ColumnName] += ", ";
                                }
                            }

                        }
                        else
                        {
                            managementDataRow[dt.Columns[i].ColumnName] = managementObject.GetPropertyValue(dt.Columns[i].ColumnName).ToString();
                        }

                    }
                    else if (dt.Columns[i].DataType.FullName == "System.Boolean" && managementObject.GetPropertyValue(dt.Columns[i].ColumnName) != null)
                    {
                        managementDataRow[dt.Columns[i].ColumnName] = FLibConverter.StringToBool(managementObject.GetPropertyValue(dt.Columns[i].ColumnName).ToString());
                    }
                    else if (dt.Columns[i].DataType.FullName == "System.DateTime" && managementObject.GetPropertyValue(dt.Columns[i].ColumnName) != null)
                    {
                        // The value arrives as a DMTF datetime string and is converted by
                        // ManagementDateTimeConverter.
                        managementDataRow[dt.Columns[i].ColumnName] = ManagementDateTimeConverter.ToDateTime(managementObject.GetPropertyValue(dt.Columns[i].ColumnName).ToString());
                    }
                    else if (dt.Columns[i].DataType.FullName == "System.UInt64" && managementObject.GetPropertyValue(dt.Columns[i].ColumnName) != null)
                    {
                        // An array value cannot be converted to a single number; the exception
                        // reaches the caller.
                        managementDataRow[dt.Columns[i].ColumnName] = Convert.ToUInt64(managementObject.GetPropertyValue(dt.Columns[i].ColumnName));
                    }
                    else if (dt.Columns[i].DataType.FullName == "System.Int64" && managementObject.GetPropertyValue(dt.Columns[i].ColumnName) != null)
                    {
                        managementDataRow[dt.Columns[i].ColumnName] = Convert.ToInt64(managementObject.GetPropertyValue(dt.Columns[i].ColumnName));
                    }
                }
                dt.Rows.Add(managementDataRow);
            }

            // WMI returns properties in its own order, not the SELECT order. This block rebuilds
            // the table with the columns in the order the query names them, e.g. "SELECT Size,
            // Name FROM ..." gives Size, then Name. Any failure here, such as a listed name that
            // is not a column, leaves the table as built above.
            try
            {
                // The resource texts are matched against the upper-cased query, so they must be
                // upper case to be found. Queries starting with WMI_WorkaroundImplibrary keep
                // WMI's column order.
                if (dt.Columns.Count > 0 && dt.Rows.Count > 0 && !WMIQuery.ToUpper().StartsWith(Resources.LangResources.WMI_WorkaroundImplibrary))
                {
                    string selectQuery = WMIQuery.Substring(WMIQuery.ToUpper().IndexOf(Resources.LangResources.WMI_Select) + Resources.LangResources.WMI_Select.Length);
                    selectQuery = selectQuery.Substring(0, selectQuery.ToUpper().IndexOf(Resources.LangResources.WMI_From));
                    string[] selectQuerySplitted = selectQuery.Split(',');
                    for (int i = 0; i < selectQuerySplitted.GetLength(0); i++)
                    {
                        selectQuerySplitted[i] = selectQuerySplitted[i].Trim();
                    }
                    // Reordering happens only when the SELECT list has as many items as the table
                    // has columns, so "SELECT *" keeps WMI's order unless the result has exactly
                    // one column.
                    if (dt.Columns.Count == selectQuerySplitted.GetLength(0))
                    {
                        DataTable dtNew = new DataTable();
                        for (int i = 0; i < selectQuerySplitted.GetLength(0); i++)
                        {
                            DataColumn dc = new DataColumn(selectQuerySplitted[i], dt.Columns[selectQuerySplitted[i]].DataType);
                            dtNew.Columns.Add(dc);
                        }
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            DataRow dr = dtNew.NewRow();
                            for (int j = 0; j < selectQuerySplitted.GetLength(0); j++)
                            {
                                dr[j] = dt.Rows[i][selectQuerySplitted[j]];
                            }
                            dtNew.Rows.Add(dr);
                        }
                        dt = dtNew;
                    }
                }
            }
            catch
            {
            }

            return dt;
        }

        /// <summary>
        /// Gets the WMI class of the current namespace.
        /// </summary>
        /// <param name="ClassName">The WMI class name.</param>
        /// <returns>The retrieved ManagementClass object.</returns>
        public ManagementClass GetManagementClass(string ClassName)
        {
            return GetManagementClass(ClassName, GetObjectGetOptions());
        }

        /// <summary>
        /// Gets the WMI class of the current namespace using the specified options.
        /// </summary>
        /// <param name="ClassName">The WMI class name.</param>
        /// <param name="Options">The options to use retrieving the class.</param>
        /// <returns>The retrieved ManagementClass object.</returns>
        public ManagementClass GetManagementClass(string ClassName, ObjectGetOptions Options)
        {
            // The class is not fetched here; ExecuteMethod calls Get before invoking.
            return new ManagementClass(this.CurrentManagementScope, new ManagementPath(ClassName), Options);
        }


        /// <summary>
        /// Gets the WMI object of the specified WMI path.
        /// </summary>
        /// <param name="Path">The WMI path.</param>
        /// <returns>The retrieved ManagementObject object.</returns>
        public ManagementObject GetManagementObject(ManagementPath Path)
        {
            return this.GetManagementObject(Path, GetObjectGetOptions());
        }

        /// <summary>
        /// Gets the WMI object of the specified WMI path.
        /// </summary>
        /// <param name="Path">The WMI path.</param>
        /// <returns>The retrieved ManagementObject object.</returns>
        public ManagementObject GetManagementObject(string Path)
        {
            ManagementPath NewPath = new ManagementPath(Path);
            return this.GetManagementObject(NewPath, GetObjectGetOptions());
        }

        /// <summary>
        /// Gets the WMI object of the specified WMI path using the specified options.
        /// </summary>
        /// <param name="Path">The WMI path.</param>
        /// <param name="Options">The options to use retrieving the class.</param>
        /// <returns>The retrieved ManagementObject object.</returns>
        public ManagementObject GetManagementObject(ManagementPath Path, ObjectGetOptions Options)
        {
            ManagementObject MO = new ManagementObject(this.CurrentManagementScope, Path, Options);
            // Get binds at once, so a path that does not resolve throws here rather than on first
            // property access.
            MO.Get();
            return MO;
        }

        /// <summary>
        /// Gets the result of a WMI query.
        /// </summary>
        /// <param name="WMIQuery">A valide WMI query in WQL</param>
        /// <returns>ManagementObjectCollection</returns>
        public ManagementObjectCollection GetManagementObjectCollection(string WMIQuery)
        {
            EnumerationOptions EnumOptions = new EnumerationOptions();

            // With Rewindable off, the returned collection can be enumerated only once.
            EnumOptions.ReturnImmediately = true;
            EnumOptions.Rewindable = false;
            EnumOptions.EnumerateDeep = false;

            ObjectQuery Query = new ObjectQuery(WMIQuery);
            ManagementObjectSearcher searcher = new ManagementObjectSearcher(this.CurrentManagementScope, Query, EnumOptions);
            return searcher.Get();
        }

        /// <summary>
        /// Provides a helper function to create/initialize a default ObjectGetOptions object.
        /// </summary>
        /// <returns>Initialized ObjectGetOptions object.</returns>
        public static ObjectGetOptions GetObjectGetOptions()
        {
            ManagementNamedValueCollection OptionsHeader = new ManagementNamedValueCollection();
            OptionsHeader.Add(Resources.LangResources.WMI_NamedValueApplication, FLibHelper.GetApplicationInfo());
            OptionsHeader.Add(Resources.LangResources.WMI_NamedValueRequestingMachine, 
                System.Environment.MachineName 
                + Resources.LangResources.WMI_Delimiter + FLibHelper.GetRequestingUser() 
                + Resources.LangResources.WMI_ThreadText);

            return new ObjectGetOptions(OptionsHeader);
        }

        /// <summary>
        /// Provides a helper function to create/initialize a default PutOptions object.
        /// </summary>
        /// <returns>Initialized PutOptions object.</returns>
        public static PutOptions GetPutOptions()
        {
            ManagementNamedValueCollection OptionsHeader = new ManagementNamedValueCollection();
            OptionsHeader.Add(Resources.LangResources.WMI_NamedValueApplication, FLibHelper.GetApplicationInfo());
            OptionsHeader.Add(Resources.LangResources.WMI_NamedValueRequestingMachine, 
                System.Environment.MachineName + Resources.LangResources.WMI_Delimiter
                + FLibHelper.GetRequestingUser() + Resources.LangResources.WMI_ThreadText);
                

            return new PutOptions(OptionsHeader);
        }

        /// <summary>
        /// Gets a string value of the specified WMIQuery and WMI class attribute.
        /// </summary>
        /// <param name="WMIQuery">A valide WMI query in WQL</param>
        /// <param name="WMIValue">The attribute of the specified WMI class.</param>
        public string GetValue(string WMIQuery, string WMIValue)
        {
            // Only the first object is read. An empty result gives an empty string; a missing
            // property or a null value throws.
            foreach (ManagementObject MO in this.GetManagementObjectCollection(WMIQuery))
            {
                return MO.Properties[WMIValue].Value.ToString();
            }
            return string.Empty;
        }

        /// <summary>
        /// Creates a new instance of the class at managementPath in managementScope and copies
        /// every source property onto it by name. Properties the target rejects are skipped one at
        /// a time. Any other failure, including Put, reaches the caller, so nothing is written
        /// without the caller knowing. A null source does nothing.
        /// </summary>
        public static void ManagementObjectCopy(ManagementBaseObject managementBaseObject, ManagementScope managementScope, ManagementPath managementPath)
        {
            if (managementBaseObject != null)
            {
                ManagementObject destMO = new ManagementObject();

                ManagementClass managementClass = new ManagementClass(managementScope, managementPath, GetObjectGetOptions());
                destMO = managementClass.CreateInstance();
                foreach (PropertyData prop in managementBaseObject.Properties)
                {
                    try
                    {
                        destMO.Properties[prop.Name].Value = prop.Value;
                    }
                    catch
                    {
                    }
                }

                destMO.Put();
            }
        }

        /// <summary>
        /// Ping a computer via WMI.
        /// </summary>
        /// <param name="ComputerName">The name of the computer.</param>
        /// <returns>The status code reported by Win32_PingStatus, or 1 if it could not be determined.</returns>
        public int Ping(string ComputerName)
        {
            //Reflection
            System.RuntimeMethodHandle currentMethodHandle = System.Reflection.MethodBase.GetCurrentMethod().MethodHandle;

            try
            {
                // Backslashes are escaped before quotes for the WQL string literal. In the other
                // order, the backslash added for each quote would be doubled as well. E.g. O'Host
                // becomes O\'Host. A null name queries an empty address.
                string escapedComputerName = (ComputerName ?? string.Empty).Replace("\\", "\\\\").Replace("'", "\\'");
                // A separate provider on root\CIMV2, Kerberos first with NTLM fallback, so the
                // ping is issued from this machine whatever scope this instance holds.
                FLibWMIProvider wmiProviderLocal = new FLibWMIProvider(m_flibProvider, @"root\CIMV2");
                ManagementObjectCollection collectionMO = wmiProviderLocal.ExecuteQuery("select * from win32_PingStatus where address='" + escapedComputerName + "'");

                // Stays -1 when the query returns no objects, and that value is then logged and
                // returned. A null statuscode counts as 1, the same value returned on errors.
                int responseStatusCode = -1;

                if (collectionMO != null)
                {
                    // The returned element is of s ManagementObject type
                    foreach (ManagementObject MO in collectionMO)
                    {
                        // convert th result to an integer
                        responseStatusCode = MO["statuscode"] != null ? Convert.ToInt32(MO["statuscode"].ToString()) : 1;
                        // Only the first result is used.
                        break;
                    }

                    m_flibProvider.Logging.LogInfo(currentMethodHandle, new object[] { ComputerName }, responseStatusCode);
                    return responseStatusCode;
                }

                m_flibProvider.Logging.LogInfo(currentMethodHandle, new object[] { ComputerName }, 1);
                return 1;
            }
            catch (Exception error)
            {
                // Errors are logged, not rethrown, and the method returns 1.
                m_flibProvider.Logging.LogEvent(currentMethodHandle, error.Message, error.StackTrace, FLibErrorLevels.Error);
            }

            return 1;
        }

        /// <summary>
        /// Sets the WMI property value of the specified WMI path
        /// </summary>
        /// <param name="managementPath">The WMI Path of the WMI attribute to set.</param>
        /// <param name="WMIPropertyName">The name of the WMI attribute to set.</param>
        /// <param name="WMIPropertyValue">The value of the WMI attribute to set.</param>
        public void SetValue(ManagementPath managementPath, string WMIPropertyName, string WMIPropertyValue)
        {
            // Binds by path alone, not through CurrentManagementScope.
            ManagementObject MO = new ManagementObject(managementPath);
            // The string is converted to the type of the property's current value, e.g. "42"
            // becomes a UInt32 when that value is a UInt32. A null current value throws here.
            var value = Convert.ChangeType(WMIPropertyValue, MO.GetPropertyValue(WMIPropertyName).GetType());
            MO.SetPropertyValue(WMIPropertyName, value);
            // Put writes with default options, not with GetPutOptions.
            MO.Put();
        }
    }
}
