namespace FuncLib.DataLinkLayerService {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.0.0.0"), System.Diagnostics.DebuggerStepThroughAttribute(), System.ComponentModel.DesignerCategoryAttribute("code"), System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class DataSetProperties : object, System.ComponentModel.INotifyPropertyChanged {
        
        private bool legacyModeField;
        
        private string nameField;
        
        private string databaseQueryField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public bool LegacyMode {
            get {
                return this.legacyModeField;
            }
            set {
                this.legacyModeField = value;
                this.RaisePropertyChanged("LegacyMode");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
                this.RaisePropertyChanged("Name");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string DatabaseQuery {
            get {
                return this.databaseQueryField;
            }
            set {
                this.databaseQueryField = value;
                this.RaisePropertyChanged("DatabaseQuery");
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
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.0.0.0"), System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public enum DatabaseTypes {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("MicrosoftSQLServer")]
        MicrosoftSQLServer,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("AccessDatabase")]
        AccessDatabase,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("MySqlDatabase")]
        MySqlDatabase,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("SQLiteDatabase")]
        SQLiteDatabase,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.0.0.0"), System.Diagnostics.DebuggerStepThroughAttribute(), System.ComponentModel.DesignerCategoryAttribute("code"), System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class DatabaseConnections : object, System.ComponentModel.INotifyPropertyChanged {
        
        private DatabaseConnection[] databaseConnectionsField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayAttribute("DatabaseConnections", Order=0)]
        [System.Xml.Serialization.XmlArrayItemAttribute("DatabaseConnection", IsNullable=false)]
        public DatabaseConnection[] DatabaseConnectionList {
            get {
                return this.databaseConnectionsField;
            }
            set {
                this.databaseConnectionsField = value;
                this.RaisePropertyChanged("DatabaseConnections");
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
