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
}
