namespace FuncLib.DataLinkLayerService {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="AddDatabaseConnection1", WrapperNamespace="http://localhost/datalinklayer/", IsWrapped=true)]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class AddDatabaseConnection1Request {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://localhost/datalinklayer/", Order=0)]
        public DatabaseTypes DatabaseType;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://localhost/datalinklayer/", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string Name;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://localhost/datalinklayer/", Order=2)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string DatabaseConnectionString;
        
        public AddDatabaseConnection1Request() {
        }
        
        public AddDatabaseConnection1Request(DataLinkLayerService.DatabaseTypes DatabaseType, string Name, string DatabaseConnectionString) {
            this.DatabaseType = DatabaseType;
            this.Name = Name;
            this.DatabaseConnectionString = DatabaseConnectionString;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="AddDatabaseConnection1Response", WrapperNamespace="http://localhost/datalinklayer/", IsWrapped=true)]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class AddDatabaseConnection1Response {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://localhost/datalinklayer/", Order=0)]
        public bool AddDatabaseConnection1Result;
        
        public AddDatabaseConnection1Response() {
        }
        
        public AddDatabaseConnection1Response(bool AddDatabaseConnection1Result) {
            this.AddDatabaseConnection1Result = AddDatabaseConnection1Result;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4161.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.datacontract.org/2004/07/DataLinkLayer")]
    public class DatabaseConnection : object, System.ComponentModel.INotifyPropertyChanged {
        
        private string databaseConnectionStringField;
        
        private DatabaseTypes databaseTypeField;

        private bool databaseTypeFieldSpecified;

        private string nameField;
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=0)]
        public string DatabaseConnectionString {
            get {
                return this.databaseConnectionStringField;
            }
            set {
                this.databaseConnectionStringField = value;
                this.RaisePropertyChanged("DatabaseConnectionString");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public DatabaseTypes DatabaseType {
            get {
                return this.databaseTypeField;
            }
            set {
                this.databaseTypeField = value;
                this.RaisePropertyChanged("DatabaseType");
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DatabaseTypeSpecified {
            get {
                return this.databaseTypeFieldSpecified;
            }
            set {
                this.databaseTypeFieldSpecified = value;
                this.RaisePropertyChanged("DatabaseTypeSpecified");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=2)]
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
                this.RaisePropertyChanged("Name");
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
