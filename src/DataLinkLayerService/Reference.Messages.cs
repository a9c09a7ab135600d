namespace FuncLib.DataLinkLayerService {
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ModifyDatabaseConnection1", WrapperNamespace="http://localhost/datalinklayer/", IsWrapped=true)]
    public partial class ModifyDatabaseConnection1Request {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://localhost/datalinklayer/", Order=0)]
        public DatabaseTypes DatabaseType;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://localhost/datalinklayer/", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string Name;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://localhost/datalinklayer/", Order=2)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string DatabaseConnectionString;
        
        /// <remarks/>
        public ModifyDatabaseConnection1Request() {
        }
        
        /// <remarks/>
        public ModifyDatabaseConnection1Request(DatabaseTypes DatabaseType, string Name, string DatabaseConnectionString) {
            this.DatabaseType = DatabaseType;
            this.Name = Name;
            this.DatabaseConnectionString = DatabaseConnectionString;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ModifyDatabaseConnection1Response", WrapperNamespace="http://localhost/datalinklayer/", IsWrapped=true)]
    public partial class ModifyDatabaseConnection1Response {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://localhost/datalinklayer/", Order=0)]
        public bool ModifyDatabaseConnection1Result;
        
        /// <remarks/>
        public ModifyDatabaseConnection1Response() {
        }
        
        /// <remarks/>
        public ModifyDatabaseConnection1Response(bool ModifyDatabaseConnection1Result) {
            this.ModifyDatabaseConnection1Result = ModifyDatabaseConnection1Result;
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ModifyDatabaseConnection0", WrapperNamespace="http://localhost/datalinklayer/", IsWrapped=true)]
    public partial class ModifyDatabaseConnection0Request {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://localhost/datalinklayer/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public DatabaseConnection DatabaseConnection;
        
        /// <remarks/>
        public ModifyDatabaseConnection0Request() {
        }
        
        /// <remarks/>
        public ModifyDatabaseConnection0Request(DatabaseConnection DatabaseConnection) {
            this.DatabaseConnection = DatabaseConnection;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ModifyDatabaseConnection0Response", WrapperNamespace="http://localhost/datalinklayer/", IsWrapped=true)]
    public partial class ModifyDatabaseConnection0Response {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://localhost/datalinklayer/", Order=0)]
        public bool ModifyDatabaseConnection0Result;
        
        /// <remarks/>
        public ModifyDatabaseConnection0Response() {
        }
        
        /// <remarks/>
        public ModifyDatabaseConnection0Response(bool ModifyDatabaseConnection0Result) {
            this.ModifyDatabaseConnection0Result = ModifyDatabaseConnection0Result;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="RemoveDatabaseConnection", WrapperNamespace="http://localhost/datalinklayer/", IsWrapped=true)]
    public partial class RemoveDatabaseConnectionRequest {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://localhost/datalinklayer/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string Name;
        
        /// <remarks/>
        public RemoveDatabaseConnectionRequest() {
        }
        
        /// <remarks/>
        public RemoveDatabaseConnectionRequest(string Name) {
            this.Name = Name;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="RemoveDatabaseConnectionResponse", WrapperNamespace="http://localhost/datalinklayer/", IsWrapped=true)]
    public partial class RemoveDatabaseConnectionResponse {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://localhost/datalinklayer/", Order=0)]
        public bool RemoveDatabaseConnectionResult;
        
        /// <remarks/>
        public RemoveDatabaseConnectionResponse() {
        }
        
        /// <remarks/>
        public RemoveDatabaseConnectionResponse(bool RemoveDatabaseConnectionResult) {
            this.RemoveDatabaseConnectionResult = RemoveDatabaseConnectionResult;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetDatabaseConnectionsResponse", WrapperNamespace="http://localhost/datalinklayer/", IsWrapped=true)]
    public partial class GetDatabaseConnectionsResponse {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://localhost/datalinklayer/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public DatabaseConnections GetDatabaseConnectionsResult;
        
        /// <remarks/>
        public GetDatabaseConnectionsResponse() {
        }
        
        /// <remarks/>
        public GetDatabaseConnectionsResponse(DatabaseConnections GetDatabaseConnectionsResult) {
            this.GetDatabaseConnectionsResult = GetDatabaseConnectionsResult;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetDataSet2", WrapperNamespace="http://localhost/datalinklayer/", IsWrapped=true)]
    public partial class GetDataSet2Request {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://localhost/datalinklayer/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string DatabaseConnectionName;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://localhost/datalinklayer/", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string DatabaseQuery;
        
        /// <remarks/>
        public GetDataSet2Request() {
        }
        
        /// <remarks/>
        public GetDataSet2Request(string DatabaseConnectionName, string DatabaseQuery) {
            this.DatabaseConnectionName = DatabaseConnectionName;
            this.DatabaseQuery = DatabaseQuery;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetDataSet2Response", WrapperNamespace="http://localhost/datalinklayer/", IsWrapped=true)]
    public partial class GetDataSet2Response {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://localhost/datalinklayer/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Data.DataSet GetDataSet2Result;
        
        /// <remarks/>
        public GetDataSet2Response() {
        }
        
        /// <remarks/>
        public GetDataSet2Response(System.Data.DataSet GetDataSet2Result) {
            this.GetDataSet2Result = GetDataSet2Result;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetDataSet1", WrapperNamespace="http://localhost/datalinklayer/", IsWrapped=true)]
    public partial class GetDataSet1Request {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://localhost/datalinklayer/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public DatabaseConnection DatabaseConnection;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://localhost/datalinklayer/", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string DatabaseQuery;
        
        /// <remarks/>
        public GetDataSet1Request() {
        }
        
        /// <remarks/>
        public GetDataSet1Request(DatabaseConnection DatabaseConnection, string DatabaseQuery) {
            this.DatabaseConnection = DatabaseConnection;
            this.DatabaseQuery = DatabaseQuery;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetDataSet1Response", WrapperNamespace="http://localhost/datalinklayer/", IsWrapped=true)]
    public partial class GetDataSet1Response {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://localhost/datalinklayer/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Data.DataSet GetDataSet1Result;
        
        /// <remarks/>
        public GetDataSet1Response() {
        }
        
        /// <remarks/>
        public GetDataSet1Response(System.Data.DataSet GetDataSet1Result) {
            this.GetDataSet1Result = GetDataSet1Result;
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "GetDataSet0", WrapperNamespace = "http://localhost/datalinklayer/", IsWrapped = true)]
    public partial class GetDataSet0Request
    {

        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://localhost/datalinklayer/", Order = 0)]
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable = true)]
        [System.Xml.Serialization.XmlArrayItemAttribute(Namespace = "http://schemas.datacontract.org/2004/07/DataLinkLayer")]
        public DataSetProperties[] DataSetPropertiesList;

        /// <remarks/>
        public GetDataSet0Request()
        {
        }

        /// <remarks/>
        public GetDataSet0Request(DataSetProperties[] DataSetPropertiesList)
        {
            this.DataSetPropertiesList = DataSetPropertiesList;
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "GetDataSet0Response", WrapperNamespace = "http://localhost/datalinklayer/", IsWrapped = true)]
    public partial class GetDataSet0Response
    {

        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://localhost/datalinklayer/", Order = 0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable = true)]
        public global::System.Data.DataSet GetDataSet0Result;

        /// <remarks/>
        public GetDataSet0Response()
        {
        }

        /// <remarks/>
        public GetDataSet0Response(System.Data.DataSet GetDataSet0Result)
        {
            this.GetDataSet0Result = GetDataSet0Result;
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetWMIDataSet", WrapperNamespace="http://localhost/datalinklayer/", IsWrapped=true)]
    public partial class GetWMIDataSetRequest {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://localhost/datalinklayer/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string WMINameSpace;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://localhost/datalinklayer/", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string WQLQuery;
        
        /// <remarks/>
        public GetWMIDataSetRequest() {
        }
        
        /// <remarks/>
        public GetWMIDataSetRequest(string WMINameSpace, string WQLQuery) {
            this.WMINameSpace = WMINameSpace;
            this.WQLQuery = WQLQuery;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetWMIDataSetResponse", WrapperNamespace="http://localhost/datalinklayer/", IsWrapped=true)]
    public partial class GetWMIDataSetResponse {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://localhost/datalinklayer/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Data.DataSet GetWMIDataSetResult;
        
        /// <remarks/>
        public GetWMIDataSetResponse() {
        }
        
        /// <remarks/>
        public GetWMIDataSetResponse(System.Data.DataSet GetWMIDataSetResult) {
            this.GetWMIDataSetResult = GetWMIDataSetResult;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ExecuteNonQuery0", WrapperNamespace="http://localhost/datalinklayer/", IsWrapped=true)]
    public partial class ExecuteNonQuery0Request {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://localhost/datalinklayer/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public DatabaseConnection DatabaseConnection;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://localhost/datalinklayer/", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string SQLCommand;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://localhost/datalinklayer/", Order=2)]
        public int SQLTimeout;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://localhost/datalinklayer/", Order=3)]
        public bool UseTransaction;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://localhost/datalinklayer/", Order=4)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string AccessToken;
        
        /// <remarks/>
        public ExecuteNonQuery0Request() {
        }
        
        /// <remarks/>
        public ExecuteNonQuery0Request(DatabaseConnection DatabaseConnection, string SQLCommand, int SQLTimeout, bool UseTransaction, string AccessToken) {
            this.DatabaseConnection = DatabaseConnection;
            this.SQLCommand = SQLCommand;
            this.SQLTimeout = SQLTimeout;
            this.UseTransaction = UseTransaction;
            this.AccessToken = AccessToken;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ExecuteNonQuery0Response", WrapperNamespace="http://localhost/datalinklayer/", IsWrapped=true)]
    public partial class ExecuteNonQuery0Response {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://localhost/datalinklayer/", Order=0)]
        public int ExecuteNonQuery0Result;
        
        /// <remarks/>
        public ExecuteNonQuery0Response() {
        }
        
        /// <remarks/>
        public ExecuteNonQuery0Response(int ExecuteNonQuery0Result) {
            this.ExecuteNonQuery0Result = ExecuteNonQuery0Result;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ExecuteNonQuery1Response", WrapperNamespace="http://localhost/datalinklayer/", IsWrapped=true)]
    public partial class ExecuteNonQuery1Response {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://localhost/datalinklayer/", Order=0)]
        public int ExecuteNonQuery1Result;
        
        /// <remarks/>
        public ExecuteNonQuery1Response() {
        }
        
        /// <remarks/>
        public ExecuteNonQuery1Response(int ExecuteNonQuery1Result) {
            this.ExecuteNonQuery1Result = ExecuteNonQuery1Result;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ExecuteScalar0", WrapperNamespace="http://localhost/datalinklayer/", IsWrapped=true)]
    public partial class ExecuteScalar0Request {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://localhost/datalinklayer/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public DatabaseConnection DatabaseConnection;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://localhost/datalinklayer/", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string SQLCommand;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://localhost/datalinklayer/", Order=2)]
        public int SQLTimeout;
        
        /// <remarks/>
        public ExecuteScalar0Request() {
        }
        
        /// <remarks/>
        public ExecuteScalar0Request(DatabaseConnection DatabaseConnection, string SQLCommand, int SQLTimeout) {
            this.DatabaseConnection = DatabaseConnection;
            this.SQLCommand = SQLCommand;
            this.SQLTimeout = SQLTimeout;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ExecuteScalar0Response", WrapperNamespace="http://localhost/datalinklayer/", IsWrapped=true)]
    public partial class ExecuteScalar0Response {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://localhost/datalinklayer/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string ExecuteScalar0Result;
        
        /// <remarks/>
        public ExecuteScalar0Response() {
        }
        
        /// <remarks/>
        public ExecuteScalar0Response(string ExecuteScalar0Result) {
            this.ExecuteScalar0Result = ExecuteScalar0Result;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ExecuteScalar1", WrapperNamespace="http://localhost/datalinklayer/", IsWrapped=true)]
    public partial class ExecuteScalar1Request {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://localhost/datalinklayer/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string DatabaseConnectionName;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://localhost/datalinklayer/", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string SQLCommand;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://localhost/datalinklayer/", Order=2)]
        public int SQLTimeout;
        
        /// <remarks/>
        public ExecuteScalar1Request() {
        }
        
        /// <remarks/>
        public ExecuteScalar1Request(string DatabaseConnectionName, string SQLCommand, int SQLTimeout) {
            this.DatabaseConnectionName = DatabaseConnectionName;
            this.SQLCommand = SQLCommand;
            this.SQLTimeout = SQLTimeout;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ExecuteScalar1Response", WrapperNamespace="http://localhost/datalinklayer/", IsWrapped=true)]
    public partial class ExecuteScalar1Response {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://localhost/datalinklayer/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string ExecuteScalar1Result;
        
        /// <remarks/>
        public ExecuteScalar1Response() {
        }
        
        /// <remarks/>
        public ExecuteScalar1Response(string ExecuteScalar1Result) {
            this.ExecuteScalar1Result = ExecuteScalar1Result;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetCompressedDataSet0", WrapperNamespace="http://localhost/datalinklayer/", IsWrapped=true)]
    public partial class GetCompressedDataSet0Request {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://localhost/datalinklayer/", Order=0)]
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)]
        [System.Xml.Serialization.XmlArrayItemAttribute(Namespace="http://schemas.datacontract.org/2004/07/DataLinkLayer")]
        public DataSetProperties[] DataSetPropertiesList;
        
        /// <remarks/>
        public GetCompressedDataSet0Request() {
        }
        
        /// <remarks/>
        public GetCompressedDataSet0Request(DataSetProperties[] DataSetPropertiesList) {
            this.DataSetPropertiesList = DataSetPropertiesList;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetCompressedDataSet0Response", WrapperNamespace="http://localhost/datalinklayer/", IsWrapped=true)]
    public partial class GetCompressedDataSet0Response {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://localhost/datalinklayer/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public byte[] GetCompressedDataSet0Result;
        
        /// <remarks/>
        public GetCompressedDataSet0Response() {
        }
        
        /// <remarks/>
        public GetCompressedDataSet0Response(byte[] GetCompressedDataSet0Result) {
            this.GetCompressedDataSet0Result = GetCompressedDataSet0Result;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetCompressedDataSet1", WrapperNamespace="http://localhost/datalinklayer/", IsWrapped=true)]
    public partial class GetCompressedDataSet1Request {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://localhost/datalinklayer/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public DatabaseConnection DatabaseConnection;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://localhost/datalinklayer/", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string DatabaseQuery;
        
        /// <remarks/>
        public GetCompressedDataSet1Request() {
        }
        
        /// <remarks/>
        public GetCompressedDataSet1Request(DatabaseConnection DatabaseConnection, string DatabaseQuery) {
            this.DatabaseConnection = DatabaseConnection;
            this.DatabaseQuery = DatabaseQuery;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetCompressedDataSet1Response", WrapperNamespace="http://localhost/datalinklayer/", IsWrapped=true)]
    public partial class GetCompressedDataSet1Response {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://localhost/datalinklayer/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public byte[] GetCompressedDataSet1Result;
        
        /// <remarks/>
        public GetCompressedDataSet1Response() {
        }
        
        /// <remarks/>
        public GetCompressedDataSet1Response(byte[] GetCompressedDataSet1Result) {
            this.GetCompressedDataSet1Result = GetCompressedDataSet1Result;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetCompressedDataSet2", WrapperNamespace="http://localhost/datalinklayer/", IsWrapped=true)]
    public partial class GetCompressedDataSet2Request {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://localhost/datalinklayer/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string DatabaseConnectionName;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://localhost/datalinklayer/", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string DatabaseQuery;
        
        /// <remarks/>
        public GetCompressedDataSet2Request() {
        }
        
        /// <remarks/>
        public GetCompressedDataSet2Request(string DatabaseConnectionName, string DatabaseQuery) {
            this.DatabaseConnectionName = DatabaseConnectionName;
            this.DatabaseQuery = DatabaseQuery;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetCompressedDataSet2Response", WrapperNamespace="http://localhost/datalinklayer/", IsWrapped=true)]
    public partial class GetCompressedDataSet2Response {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://localhost/datalinklayer/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public byte[] GetCompressedDataSet2Result;
        
        /// <remarks/>
        public GetCompressedDataSet2Response() {
        }
        
        /// <remarks/>
        public GetCompressedDataSet2Response(byte[] GetCompressedDataSet2Result) {
            this.GetCompressedDataSet2Result = GetCompressedDataSet2Result;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetDatabaseConnection", WrapperNamespace="http://localhost/datalinklayer/", IsWrapped=true)]
    public partial class GetDatabaseConnectionRequest {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://localhost/datalinklayer/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string Name;
        
        /// <remarks/>
        public GetDatabaseConnectionRequest() {
        }
        
        /// <remarks/>
        public GetDatabaseConnectionRequest(string Name) {
            this.Name = Name;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetDatabaseConnectionResponse", WrapperNamespace="http://localhost/datalinklayer/", IsWrapped=true)]
    public partial class GetDatabaseConnectionResponse {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://localhost/datalinklayer/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public DatabaseConnection GetDatabaseConnectionResult;
        
        /// <remarks/>
        public GetDatabaseConnectionResponse() {
        }
        
        /// <remarks/>
        public GetDatabaseConnectionResponse(DatabaseConnection GetDatabaseConnectionResult) {
            this.GetDatabaseConnectionResult = GetDatabaseConnectionResult;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetDatabaseConnections", WrapperNamespace="http://localhost/datalinklayer/", IsWrapped=true)]
    public partial class GetDatabaseConnectionsRequest {
        
        /// <remarks/>
        public GetDatabaseConnectionsRequest() {
        }
    }
}
