namespace FuncLib.DataLinkLayerService {
    using System.Data;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="DataLinkLayerService.IDataLinkLayer")]
    public interface IDataLinkLayer {
        
        // CODEGEN: Generating message contract since the wrapper name (AddDatabaseConnection1Request) of message AddDatabaseConnection1Request does not match the default value (AddDatabaseConnection1)
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IDataLinkLayer/AddDatabaseConnection1", ReplyAction="http://tempuri.org/IDataLinkLayer/AddDatabaseConnection1Response")]
        FuncLib.DataLinkLayerService.AddDatabaseConnection1Response AddDatabaseConnection1(FuncLib.DataLinkLayerService.AddDatabaseConnection1Request request);
        
        // CODEGEN: Generating message contract since the wrapper name (AddDatabaseConnection0Request) of message AddDatabaseConnection0Request does not match the default value (AddDatabaseConnection0)
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IDataLinkLayer/AddDatabaseConnection0", ReplyAction="http://tempuri.org/IDataLinkLayer/AddDatabaseConnection0Response")]
        FuncLib.DataLinkLayerService.AddDatabaseConnection0Response AddDatabaseConnection0(FuncLib.DataLinkLayerService.AddDatabaseConnection0Request request);
        
        // CODEGEN: Generating message contract since the wrapper name (ExecuteNonQuery1Request) of message ExecuteNonQuery1Request does not match the default value (ExecuteNonQuery1)
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IDataLinkLayer/ExecuteNonQuery1", ReplyAction="http://tempuri.org/IDataLinkLayer/ExecuteNonQuery1Response")]
        FuncLib.DataLinkLayerService.ExecuteNonQuery1Response ExecuteNonQuery1(FuncLib.DataLinkLayerService.ExecuteNonQuery1Request request);
        
        // CODEGEN: Generating message contract since the wrapper name (ExecuteNonQuery0Request) of message ExecuteNonQuery0Request does not match the default value (ExecuteNonQuery0)
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IDataLinkLayer/ExecuteNonQuery0", ReplyAction="http://tempuri.org/IDataLinkLayer/ExecuteNonQuery0Response")]
        FuncLib.DataLinkLayerService.ExecuteNonQuery0Response ExecuteNonQuery0(FuncLib.DataLinkLayerService.ExecuteNonQuery0Request request);
        
        // CODEGEN: Generating message contract since the wrapper name (ExecuteScalar1Request) of message ExecuteScalar1Request does not match the default value (ExecuteScalar1)
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IDataLinkLayer/ExecuteScalar1", ReplyAction="http://tempuri.org/IDataLinkLayer/ExecuteScalar1Response")]
        FuncLib.DataLinkLayerService.ExecuteScalar1Response ExecuteScalar1(FuncLib.DataLinkLayerService.ExecuteScalar1Request request);
        
        // CODEGEN: Generating message contract since the wrapper name (ExecuteScalar0Request) of message ExecuteScalar0Request does not match the default value (ExecuteScalar0)
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IDataLinkLayer/ExecuteScalar0", ReplyAction="http://tempuri.org/IDataLinkLayer/ExecuteScalar0Response")]
        FuncLib.DataLinkLayerService.ExecuteScalar0Response ExecuteScalar0(FuncLib.DataLinkLayerService.ExecuteScalar0Request request);
        
        // CODEGEN: Generating message contract since the wrapper name (GetCompressedDataSet2Request) of message GetCompressedDataSet2Request does not match the default value (GetCompressedDataSet2)
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IDataLinkLayer/GetCompressedDataSet2", ReplyAction="http://tempuri.org/IDataLinkLayer/GetCompressedDataSet2Response")]
        FuncLib.DataLinkLayerService.GetCompressedDataSet2Response GetCompressedDataSet2(FuncLib.DataLinkLayerService.GetCompressedDataSet2Request request);
        
        // CODEGEN: Generating message contract since the wrapper name (GetCompressedDataSet1Request) of message GetCompressedDataSet1Request does not match the default value (GetCompressedDataSet1)
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IDataLinkLayer/GetCompressedDataSet1", ReplyAction="http://tempuri.org/IDataLinkLayer/GetCompressedDataSet1Response")]
        FuncLib.DataLinkLayerService.GetCompressedDataSet1Response GetCompressedDataSet1(FuncLib.DataLinkLayerService.GetCompressedDataSet1Request request);
        
        // CODEGEN: Generating message contract since the wrapper name (GetCompressedDataSet0Request) of message GetCompressedDataSet0Request does not match the default value (GetCompressedDataSet0)
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IDataLinkLayer/GetCompressedDataSet0", ReplyAction="http://tempuri.org/IDataLinkLayer/GetCompressedDataSet0Response")]
        FuncLib.DataLinkLayerService.GetCompressedDataSet0Response GetCompressedDataSet0(FuncLib.DataLinkLayerService.GetCompressedDataSet0Request request);
        
        // CODEGEN: Generating message contract since the wrapper name (GetDatabaseConnectionRequest) of message GetDatabaseConnectionRequest does not match the default value (GetDatabaseConnection)
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IDataLinkLayer/GetDatabaseConnection", ReplyAction="http://tempuri.org/IDataLinkLayer/GetDatabaseConnectionResponse")]
        FuncLib.DataLinkLayerService.GetDatabaseConnectionResponse GetDatabaseConnection(FuncLib.DataLinkLayerService.GetDatabaseConnectionRequest request);
        
        // CODEGEN: Generating message contract since the wrapper name (GetDatabaseConnectionsRequest) of message GetDatabaseConnectionsRequest does not match the default value (GetDatabaseConnections)
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IDataLinkLayer/GetDatabaseConnections", ReplyAction="http://tempuri.org/IDataLinkLayer/GetDatabaseConnectionsResponse")]
        FuncLib.DataLinkLayerService.GetDatabaseConnectionsResponse GetDatabaseConnections(FuncLib.DataLinkLayerService.GetDatabaseConnectionsRequest request);
        
        // CODEGEN: Generating message contract since the wrapper name (GetDataSet2Request) of message GetDataSet2Request does not match the default value (GetDataSet2)
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IDataLinkLayer/GetDataSet2", ReplyAction="http://tempuri.org/IDataLinkLayer/GetDataSet2Response")]
        FuncLib.DataLinkLayerService.GetDataSet2Response GetDataSet2(FuncLib.DataLinkLayerService.GetDataSet2Request request);
        
        // CODEGEN: Generating message contract since the wrapper name (GetDataSet1Request) of message GetDataSet1Request does not match the default value (GetDataSet1)
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IDataLinkLayer/GetDataSet1", ReplyAction="http://tempuri.org/IDataLinkLayer/GetDataSet1Response")]
        FuncLib.DataLinkLayerService.GetDataSet1Response GetDataSet1(FuncLib.DataLinkLayerService.GetDataSet1Request request);
        
        // CODEGEN: Generating message contract since the wrapper name (GetDataSet0Request) of message GetDataSet0Request does not match the default value (GetDataSet0)
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IDataLinkLayer/GetDataSet0", ReplyAction="http://tempuri.org/IDataLinkLayer/GetDataSet0Response")]
        FuncLib.DataLinkLayerService.GetDataSet0Response GetDataSet0(FuncLib.DataLinkLayerService.GetDataSet0Request request);
        
        // CODEGEN: Generating message contract since the wrapper name (GetWMIDataSetRequest) of message GetWMIDataSetRequest does not match the default value (GetWMIDataSet)
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IDataLinkLayer/GetWMIDataSet", ReplyAction="http://tempuri.org/IDataLinkLayer/GetWMIDataSetResponse")]
        FuncLib.DataLinkLayerService.GetWMIDataSetResponse GetWMIDataSet(FuncLib.DataLinkLayerService.GetWMIDataSetRequest request);
        
        // CODEGEN: Generating message contract since the wrapper name (ModifyDatabaseConnection1Request) of message ModifyDatabaseConnection1Request does not match the default value (ModifyDatabaseConnection1)
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IDataLinkLayer/ModifyDatabaseConnection1", ReplyAction="http://tempuri.org/IDataLinkLayer/ModifyDatabaseConnection1Response")]
        FuncLib.DataLinkLayerService.ModifyDatabaseConnection1Response ModifyDatabaseConnection1(FuncLib.DataLinkLayerService.ModifyDatabaseConnection1Request request);
        
        // CODEGEN: Generating message contract since the wrapper name (ModifyDatabaseConnection0Request) of message ModifyDatabaseConnection0Request does not match the default value (ModifyDatabaseConnection0)
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IDataLinkLayer/ModifyDatabaseConnection0", ReplyAction="http://tempuri.org/IDataLinkLayer/ModifyDatabaseConnection0Response")]
        FuncLib.DataLinkLayerService.ModifyDatabaseConnection0Response ModifyDatabaseConnection0(FuncLib.DataLinkLayerService.ModifyDatabaseConnection0Request request);
        
        // CODEGEN: Generating message contract since the wrapper name (RemoveDatabaseConnectionRequest) of message RemoveDatabaseConnectionRequest does not match the default value (RemoveDatabaseConnection)
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IDataLinkLayer/RemoveDatabaseConnection", ReplyAction="http://tempuri.org/IDataLinkLayer/RemoveDatabaseConnectionResponse")]
        FuncLib.DataLinkLayerService.RemoveDatabaseConnectionResponse RemoveDatabaseConnection(FuncLib.DataLinkLayerService.RemoveDatabaseConnectionRequest request);
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.0.0.0"), System.Diagnostics.DebuggerStepThroughAttribute(), System.ComponentModel.DesignerCategoryAttribute("code"), System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public partial class AddDatabaseConnection0Request {
        
        /// <remarks/>
        public FuncLib.DataLinkLayerService.DatabaseConnection DatabaseConnection;
        
        public AddDatabaseConnection0Request() {
        }
        
        public AddDatabaseConnection0Request(FuncLib.DataLinkLayerService.DatabaseConnection DatabaseConnection) {
            this.DatabaseConnection = DatabaseConnection;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.0.0.0"), System.Diagnostics.DebuggerStepThroughAttribute(), System.ComponentModel.DesignerCategoryAttribute("code"), System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public partial class AddDatabaseConnection0Response {
        
        /// <remarks/>
        public bool AddDatabaseConnection0Result;
        
        public AddDatabaseConnection0Response() {
        }
        
        public AddDatabaseConnection0Response(bool AddDatabaseConnection0Result) {
            this.AddDatabaseConnection0Result = AddDatabaseConnection0Result;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.0.0.0"), System.Diagnostics.DebuggerStepThroughAttribute(), System.ComponentModel.DesignerCategoryAttribute("code"), System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public partial class ExecuteNonQuery1Request {
        
        /// <remarks/>
        public string DatabaseConnectionName;
        
        /// <remarks/>
        public string SQLCommand;
        
        /// <remarks/>
        public int SQLTimeout;

        /// <remarks/>
        public bool UseTransaction;
        
        /// <remarks/>
        public string AccessToken;
        
        public ExecuteNonQuery1Request() {
        }
        
        public ExecuteNonQuery1Request(string DatabaseConnectionName, string SQLCommand, int SQLTimeout, bool UseTransaction, string AccessToken) {
            this.DatabaseConnectionName = DatabaseConnectionName;
            this.SQLCommand = SQLCommand;
            this.SQLTimeout = SQLTimeout;
            this.UseTransaction = UseTransaction;
            this.AccessToken = AccessToken;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class DataLinkLayerClient : System.ServiceModel.ClientBase<FuncLib.DataLinkLayerService.IDataLinkLayer>, FuncLib.DataLinkLayerService.IDataLinkLayer {
        
        public DataLinkLayerClient() {
        }
        
        public DataLinkLayerClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public DataLinkLayerClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public DataLinkLayerClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public DataLinkLayerClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        FuncLib.DataLinkLayerService.AddDatabaseConnection1Response FuncLib.DataLinkLayerService.IDataLinkLayer.AddDatabaseConnection1(FuncLib.DataLinkLayerService.AddDatabaseConnection1Request request) {
            return base.Channel.AddDatabaseConnection1(request);
        }
        
        public bool AddDatabaseConnection1(FuncLib.DataLinkLayerService.DatabaseTypes DatabaseType, string Name, string DatabaseConnectionString) {
            FuncLib.DataLinkLayerService.AddDatabaseConnection1Request inValue = new FuncLib.DataLinkLayerService.AddDatabaseConnection1Request();
            inValue.DatabaseType = DatabaseType;
            inValue.Name = Name;
            inValue.DatabaseConnectionString = DatabaseConnectionString;
            FuncLib.DataLinkLayerService.AddDatabaseConnection1Response retVal = ((FuncLib.DataLinkLayerService.IDataLinkLayer)(this)).AddDatabaseConnection1(inValue);
            return retVal.AddDatabaseConnection1Result;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        FuncLib.DataLinkLayerService.AddDatabaseConnection0Response FuncLib.DataLinkLayerService.IDataLinkLayer.AddDatabaseConnection0(FuncLib.DataLinkLayerService.AddDatabaseConnection0Request request) {
            return base.Channel.AddDatabaseConnection0(request);
        }
        
        public bool AddDatabaseConnection0(FuncLib.DataLinkLayerService.DatabaseConnection DatabaseConnection) {
            FuncLib.DataLinkLayerService.AddDatabaseConnection0Request inValue = new FuncLib.DataLinkLayerService.AddDatabaseConnection0Request();
            inValue.DatabaseConnection = DatabaseConnection;
            FuncLib.DataLinkLayerService.AddDatabaseConnection0Response retVal = ((FuncLib.DataLinkLayerService.IDataLinkLayer)(this)).AddDatabaseConnection0(inValue);
            return retVal.AddDatabaseConnection0Result;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        FuncLib.DataLinkLayerService.ExecuteNonQuery1Response FuncLib.DataLinkLayerService.IDataLinkLayer.ExecuteNonQuery1(FuncLib.DataLinkLayerService.ExecuteNonQuery1Request request) {
            return base.Channel.ExecuteNonQuery1(request);
        }
        
        public int ExecuteNonQuery1(string DatabaseConnectionName, string SQLCommand, int SQLTimeout, bool UseTransaction, string AccessToken) {
            FuncLib.DataLinkLayerService.ExecuteNonQuery1Request inValue = new FuncLib.DataLinkLayerService.ExecuteNonQuery1Request();
            inValue.DatabaseConnectionName = DatabaseConnectionName;
            inValue.SQLCommand = SQLCommand;
            inValue.SQLTimeout = SQLTimeout;
            inValue.UseTransaction = UseTransaction;
            inValue.AccessToken = AccessToken;
            FuncLib.DataLinkLayerService.ExecuteNonQuery1Response retVal = ((FuncLib.DataLinkLayerService.IDataLinkLayer)(this)).ExecuteNonQuery1(inValue);
            return retVal.ExecuteNonQuery1Result;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        FuncLib.DataLinkLayerService.ExecuteNonQuery0Response FuncLib.DataLinkLayerService.IDataLinkLayer.ExecuteNonQuery0(FuncLib.DataLinkLayerService.ExecuteNonQuery0Request request) {
            return base.Channel.ExecuteNonQuery0(request);
        }
        
        public int ExecuteNonQuery0(FuncLib.DataLinkLayerService.DatabaseConnection DatabaseConnection, string SQLCommand, int SQLTimeout, bool UseTransaction, string AccessToken) {
            FuncLib.DataLinkLayerService.ExecuteNonQuery0Request inValue = new FuncLib.DataLinkLayerService.ExecuteNonQuery0Request();
            inValue.DatabaseConnection = DatabaseConnection;
            inValue.SQLCommand = SQLCommand;
            inValue.SQLTimeout = SQLTimeout;
            inValue.UseTransaction = UseTransaction;
            inValue.AccessToken = AccessToken;
            FuncLib.DataLinkLayerService.ExecuteNonQuery0Response retVal = ((FuncLib.DataLinkLayerService.IDataLinkLayer)(this)).ExecuteNonQuery0(inValue);
            return retVal.ExecuteNonQuery0Result;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        FuncLib.DataLinkLayerService.ExecuteScalar1Response FuncLib.DataLinkLayerService.IDataLinkLayer.ExecuteScalar1(FuncLib.DataLinkLayerService.ExecuteScalar1Request request) {
            return base.Channel.ExecuteScalar1(request);
        }
        
        public string ExecuteScalar1(string DatabaseConnectionName, string SQLCommand, int SQLTimeout) {
            FuncLib.DataLinkLayerService.ExecuteScalar1Request inValue = new FuncLib.DataLinkLayerService.ExecuteScalar1Request();
            inValue.DatabaseConnectionName = DatabaseConnectionName;
            inValue.SQLCommand = SQLCommand;
            inValue.SQLTimeout = SQLTimeout;
            FuncLib.DataLinkLayerService.ExecuteScalar1Response retVal = ((FuncLib.DataLinkLayerService.IDataLinkLayer)(this)).ExecuteScalar1(inValue);
            return retVal.ExecuteScalar1Result;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        FuncLib.DataLinkLayerService.ExecuteScalar0Response FuncLib.DataLinkLayerService.IDataLinkLayer.ExecuteScalar0(FuncLib.DataLinkLayerService.ExecuteScalar0Request request) {
            return base.Channel.ExecuteScalar0(request);
        }
        
        public string ExecuteScalar0(FuncLib.DataLinkLayerService.DatabaseConnection DatabaseConnection, string SQLCommand, int SQLTimeout) {
            FuncLib.DataLinkLayerService.ExecuteScalar0Request inValue = new FuncLib.DataLinkLayerService.ExecuteScalar0Request();
            inValue.DatabaseConnection = DatabaseConnection;
            inValue.SQLCommand = SQLCommand;
            inValue.SQLTimeout = SQLTimeout;
            FuncLib.DataLinkLayerService.ExecuteScalar0Response retVal = ((FuncLib.DataLinkLayerService.IDataLinkLayer)(this)).ExecuteScalar0(inValue);
            return retVal.ExecuteScalar0Result;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        FuncLib.DataLinkLayerService.GetCompressedDataSet2Response FuncLib.DataLinkLayerService.IDataLinkLayer.GetCompressedDataSet2(FuncLib.DataLinkLayerService.GetCompressedDataSet2Request request) {
            return base.Channel.GetCompressedDataSet2(request);
        }
        
        public byte[] GetCompressedDataSet2(string DatabaseConnectionName, string DatabaseQuery) {
            FuncLib.DataLinkLayerService.GetCompressedDataSet2Request inValue = new FuncLib.DataLinkLayerService.GetCompressedDataSet2Request();
            inValue.DatabaseConnectionName = DatabaseConnectionName;
            inValue.DatabaseQuery = DatabaseQuery;
            FuncLib.DataLinkLayerService.GetCompressedDataSet2Response retVal = ((FuncLib.DataLinkLayerService.IDataLinkLayer)(this)).GetCompressedDataSet2(inValue);
            return retVal.GetCompressedDataSet2Result;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        FuncLib.DataLinkLayerService.GetCompressedDataSet1Response FuncLib.DataLinkLayerService.IDataLinkLayer.GetCompressedDataSet1(FuncLib.DataLinkLayerService.GetCompressedDataSet1Request request) {
            return base.Channel.GetCompressedDataSet1(request);
        }
        
        public byte[] GetCompressedDataSet1(FuncLib.DataLinkLayerService.DatabaseConnection DatabaseConnection, string DatabaseQuery) {
            FuncLib.DataLinkLayerService.GetCompressedDataSet1Request inValue = new FuncLib.DataLinkLayerService.GetCompressedDataSet1Request();
            inValue.DatabaseConnection = DatabaseConnection;
            inValue.DatabaseQuery = DatabaseQuery;
            FuncLib.DataLinkLayerService.GetCompressedDataSet1Response retVal = ((FuncLib.DataLinkLayerService.IDataLinkLayer)(this)).GetCompressedDataSet1(inValue);
            return retVal.GetCompressedDataSet1Result;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        FuncLib.DataLinkLayerService.GetCompressedDataSet0Response FuncLib.DataLinkLayerService.IDataLinkLayer.GetCompressedDataSet0(FuncLib.DataLinkLayerService.GetCompressedDataSet0Request request) {
            return base.Channel.GetCompressedDataSet0(request);
        }
        
        public byte[] GetCompressedDataSet0(FuncLib.DataLinkLayerService.DataSetProperties[] DataSetPropertiesList) {
            FuncLib.DataLinkLayerService.GetCompressedDataSet0Request inValue = new FuncLib.DataLinkLayerService.GetCompressedDataSet0Request();
            inValue.DataSetPropertiesList = DataSetPropertiesList;
            FuncLib.DataLinkLayerService.GetCompressedDataSet0Response retVal = ((FuncLib.DataLinkLayerService.IDataLinkLayer)(this)).GetCompressedDataSet0(inValue);
            return retVal.GetCompressedDataSet0Result;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        FuncLib.DataLinkLayerService.GetDatabaseConnectionResponse FuncLib.DataLinkLayerService.IDataLinkLayer.GetDatabaseConnection(FuncLib.DataLinkLayerService.GetDatabaseConnectionRequest request) {
            return base.Channel.GetDatabaseConnection(request);
        }
        
        public FuncLib.DataLinkLayerService.DatabaseConnection GetDatabaseConnection(string Name) {
            FuncLib.DataLinkLayerService.GetDatabaseConnectionRequest inValue = new FuncLib.DataLinkLayerService.GetDatabaseConnectionRequest();
            inValue.Name = Name;
            FuncLib.DataLinkLayerService.GetDatabaseConnectionResponse retVal = ((FuncLib.DataLinkLayerService.IDataLinkLayer)(this)).GetDatabaseConnection(inValue);
            return retVal.GetDatabaseConnectionResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        FuncLib.DataLinkLayerService.GetDatabaseConnectionsResponse FuncLib.DataLinkLayerService.IDataLinkLayer.GetDatabaseConnections(FuncLib.DataLinkLayerService.GetDatabaseConnectionsRequest request) {
            return base.Channel.GetDatabaseConnections(request);
        }
        
        public FuncLib.DataLinkLayerService.DatabaseConnections GetDatabaseConnections() {
            FuncLib.DataLinkLayerService.GetDatabaseConnectionsRequest inValue = new FuncLib.DataLinkLayerService.GetDatabaseConnectionsRequest();
            FuncLib.DataLinkLayerService.GetDatabaseConnectionsResponse retVal = ((FuncLib.DataLinkLayerService.IDataLinkLayer)(this)).GetDatabaseConnections(inValue);
            return retVal.GetDatabaseConnectionsResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        FuncLib.DataLinkLayerService.GetDataSet2Response FuncLib.DataLinkLayerService.IDataLinkLayer.GetDataSet2(FuncLib.DataLinkLayerService.GetDataSet2Request request) {
            return base.Channel.GetDataSet2(request);
        }
        
        public System.Data.DataSet GetDataSet2(string DatabaseConnectionName, string DatabaseQuery) {
            FuncLib.DataLinkLayerService.GetDataSet2Request inValue = new FuncLib.DataLinkLayerService.GetDataSet2Request();
            inValue.DatabaseConnectionName = DatabaseConnectionName;
            inValue.DatabaseQuery = DatabaseQuery;
            FuncLib.DataLinkLayerService.GetDataSet2Response retVal = ((FuncLib.DataLinkLayerService.IDataLinkLayer)(this)).GetDataSet2(inValue);
            return retVal.GetDataSet2Result;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        FuncLib.DataLinkLayerService.GetDataSet1Response FuncLib.DataLinkLayerService.IDataLinkLayer.GetDataSet1(FuncLib.DataLinkLayerService.GetDataSet1Request request) {
            return base.Channel.GetDataSet1(request);
        }
        
        public System.Data.DataSet GetDataSet1(FuncLib.DataLinkLayerService.DatabaseConnection DatabaseConnection, string DatabaseQuery) {
            FuncLib.DataLinkLayerService.GetDataSet1Request inValue = new FuncLib.DataLinkLayerService.GetDataSet1Request();
            inValue.DatabaseConnection = DatabaseConnection;
            inValue.DatabaseQuery = DatabaseQuery;
            FuncLib.DataLinkLayerService.GetDataSet1Response retVal = ((FuncLib.DataLinkLayerService.IDataLinkLayer)(this)).GetDataSet1(inValue);
            return retVal.GetDataSet1Result;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        FuncLib.DataLinkLayerService.GetDataSet0Response FuncLib.DataLinkLayerService.IDataLinkLayer.GetDataSet0(FuncLib.DataLinkLayerService.GetDataSet0Request request) {
            return base.Channel.GetDataSet0(request);
        }
        
        public System.Data.DataSet GetDataSet0(FuncLib.DataLinkLayerService.DataSetProperties[] DataSetPropertiesList) {
            FuncLib.DataLinkLayerService.GetDataSet0Request inValue = new FuncLib.DataLinkLayerService.GetDataSet0Request();
            inValue.DataSetPropertiesList = DataSetPropertiesList;
            FuncLib.DataLinkLayerService.GetDataSet0Response retVal = ((FuncLib.DataLinkLayerService.IDataLinkLayer)(this)).GetDataSet0(inValue);
            return retVal.GetDataSet0Result;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        FuncLib.DataLinkLayerService.GetWMIDataSetResponse FuncLib.DataLinkLayerService.IDataLinkLayer.GetWMIDataSet(FuncLib.DataLinkLayerService.GetWMIDataSetRequest request) {
            return base.Channel.GetWMIDataSet(request);
        }
        
        public System.Data.DataSet GetWMIDataSet(string WMINameSpace, string WQLQuery) {
            FuncLib.DataLinkLayerService.GetWMIDataSetRequest inValue = new FuncLib.DataLinkLayerService.GetWMIDataSetRequest();
            inValue.WMINameSpace = WMINameSpace;
            inValue.WQLQuery = WQLQuery;
            FuncLib.DataLinkLayerService.GetWMIDataSetResponse retVal = ((FuncLib.DataLinkLayerService.IDataLinkLayer)(this)).GetWMIDataSet(inValue);
            return retVal.GetWMIDataSetResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        FuncLib.DataLinkLayerService.ModifyDatabaseConnection1Response FuncLib.DataLinkLayerService.IDataLinkLayer.ModifyDatabaseConnection1(FuncLib.DataLinkLayerService.ModifyDatabaseConnection1Request request) {
            return base.Channel.ModifyDatabaseConnection1(request);
        }
        
        public bool ModifyDatabaseConnection1(FuncLib.DataLinkLayerService.DatabaseTypes DatabaseType, string Name, string DatabaseConnectionString) {
            FuncLib.DataLinkLayerService.ModifyDatabaseConnection1Request inValue = new FuncLib.DataLinkLayerService.ModifyDatabaseConnection1Request();
            inValue.DatabaseType = DatabaseType;
            inValue.Name = Name;
            inValue.DatabaseConnectionString = DatabaseConnectionString;
            FuncLib.DataLinkLayerService.ModifyDatabaseConnection1Response retVal = ((FuncLib.DataLinkLayerService.IDataLinkLayer)(this)).ModifyDatabaseConnection1(inValue);
            return retVal.ModifyDatabaseConnection1Result;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        FuncLib.DataLinkLayerService.ModifyDatabaseConnection0Response FuncLib.DataLinkLayerService.IDataLinkLayer.ModifyDatabaseConnection0(FuncLib.DataLinkLayerService.ModifyDatabaseConnection0Request request) {
            return base.Channel.ModifyDatabaseConnection0(request);
        }
        
        public bool ModifyDatabaseConnection0(FuncLib.DataLinkLayerService.DatabaseConnection DatabaseConnection) {
            FuncLib.DataLinkLayerService.ModifyDatabaseConnection0Request inValue = new FuncLib.DataLinkLayerService.ModifyDatabaseConnection0Request();
            inValue.DatabaseConnection = DatabaseConnection;
            FuncLib.DataLinkLayerService.ModifyDatabaseConnection0Response retVal = ((FuncLib.DataLinkLayerService.IDataLinkLayer)(this)).ModifyDatabaseConnection0(inValue);
            return retVal.ModifyDatabaseConnection0Result;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        FuncLib.DataLinkLayerService.RemoveDatabaseConnectionResponse FuncLib.DataLinkLayerService.IDataLinkLayer.RemoveDatabaseConnection(FuncLib.DataLinkLayerService.RemoveDatabaseConnectionRequest request) {
            return base.Channel.RemoveDatabaseConnection(request);
        }
        
        public bool RemoveDatabaseConnection(string Name) {
            FuncLib.DataLinkLayerService.RemoveDatabaseConnectionRequest inValue = new FuncLib.DataLinkLayerService.RemoveDatabaseConnectionRequest();
            inValue.Name = Name;
            FuncLib.DataLinkLayerService.RemoveDatabaseConnectionResponse retVal = ((FuncLib.DataLinkLayerService.IDataLinkLayer)(this)).RemoveDatabaseConnection(inValue);
            return retVal.RemoveDatabaseConnectionResult;
        }
    }
}
