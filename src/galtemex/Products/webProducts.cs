namespace IXRIVAN.galtemex.Products {
    using System.Xml.Serialization;
    using Newtonsoft.Json.Linq;
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://vendor.example/webservice/")]
    public class webProducts {
        private int idField;
        
        private short depIDField;
        
        private string idProductField;
        
        private short vahedField;
        
        private string nameField;
        
        private string descriptionField;
        
        private short idGroupField;
        
        private bool statusField;
        
        private decimal buy1Field;
        
        private decimal buy2Field;
        
        private decimal buy3Field;
        
        private decimal sell1Field;
        
        private decimal sell2Field;
        
        private decimal sell3Field;
        
        private decimal sell4Field;
        
        private decimal sell5Field;
        
        private decimal sell6Field;
        
        private decimal sell7Field;
        
        private decimal sell8Field;
        
        private string picField;

        private System.DateTime modifiedField;

        private float hField;

        private float wField;

        private float weightField;

        private string t1Field;
        
        private string t2Field;
        
        private string t3Field;
        
        private string t4Field;
        
        private string t5Field;
        
        private string t6Field;
        
        private string t7Field;
        
        private string t8Field;

        private short mojodiField;
        
        private float bazaryabPercentField;
        
        private float discountPercentField;
        
        private string vahedNameField;
        
        private string groupNameField;

        private float amountField;

        private bool isMaliatField;

        private System.Guid gUIDField;
        
        private string fullContentField;
        
        private string quickTextField;

        private bool scaleStField;

        private float bPercent2Field;

        private float bPercent3Field;

        private float bPercent4Field;

        private long codeField;
        
        private short v2IDField;
        
        private short v3IDField;
        
        private short v4IDField;

        private float v2QTField;

        private float v3QTField;

        private float v4QTField;
        
        private string v2NameField;
        
        private string v3NameField;
        
        private string v4NameField;
        
        private string keywordsField;
        
        private string metaDescField;
        
        private string otherPicsField;

        private float scoreField;

        private float sell1QTField;

        private float sell2QTField;

        private float sell3QTField;

        private float sell4QTField;

        private float sell5QTField;

        private float sell6QTField;

        private float sell7QTField;

        private float sell8QTField;
        
        public int Id {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
            }
        }
        
        public short DepID {
            get {
                return this.depIDField;
            }
            set {
                this.depIDField = value;
            }
        }
        
        public string IdProduct {
            get {
                return this.idProductField;
            }
            set {
                this.idProductField = value;
            }
        }
        
        public short Vahed {
            get {
                return this.vahedField;
            }
            set {
                this.vahedField = value;
            }
        }
        
        public string name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        public string Description {
            get {
                return this.descriptionField;
            }
            set {
                this.descriptionField = value;
            }
        }
        
        public short IdGroup {
            get {
                return this.idGroupField;
            }
            set {
                this.idGroupField = value;
            }
        }
        
        public bool Status {
            get {
                return this.statusField;
            }
            set {
                this.statusField = value;
            }
        }
        
        public decimal Buy1 {
            get {
                return this.buy1Field;
            }
            set {
                this.buy1Field = value;
            }
        }
        
        public decimal Buy2 {
            get {
                return this.buy2Field;
            }
            set {
                this.buy2Field = value;
            }
        }
        
        public decimal Buy3 {
            get {
                return this.buy3Field;
            }
            set {
                this.buy3Field = value;
            }
        }
        
        public decimal Sell1 {
            get {
                return this.sell1Field;
            }
            set {
                this.sell1Field = value;
            }
        }
        
        public decimal Sell2 {
            get {
                return this.sell2Field;
            }
            set {
                this.sell2Field = value;
            }
        }
        
        public decimal Sell3 {
            get {
                return this.sell3Field;
            }
            set {
                this.sell3Field = value;
            }
        }
        
        public decimal Sell4 {
            get {
                return this.sell4Field;
            }
            set {
                this.sell4Field = value;
            }
        }
        
        public decimal Sell5 {
            get {
                return this.sell5Field;
            }
            set {
                this.sell5Field = value;
            }
        }
        
        public decimal Sell6 {
            get {
                return this.sell6Field;
            }
            set {
                this.sell6Field = value;
            }
        }
        
        public decimal Sell7 {
            get {
                return this.sell7Field;
            }
            set {
                this.sell7Field = value;
            }
        }
        
        public decimal Sell8 {
            get {
                return this.sell8Field;
            }
            set {
                this.sell8Field = value;
            }
        }
        
        public string Pic {
            get {
                return this.picField;
            }
            set {
                this.picField = value;
            }
        }
        
        public System.DateTime modified {
            get {
                return this.modifiedField;
            }
            set {
                this.modifiedField = value;
            }
        }
        
        public float H {
            get {
                return this.hField;
            }
            set {
                this.hField = value;
            }
        }
        
        public float W {
            get {
                return this.wField;
            }
            set {
                this.wField = value;
            }
        }
        
        public float Weight {
            get {
                return this.weightField;
            }
            set {
                this.weightField = value;
            }
        }
        
        public string T1 {
            get {
                return this.t1Field;
            }
            set {
                this.t1Field = value;
            }
        }
        
        public string T2 {
            get {
                return this.t2Field;
            }
            set {
                this.t2Field = value;
            }
        }
        
        public string T3 {
            get {
                return this.t3Field;
            }
            set {
                this.t3Field = value;
            }
        }
        
        public string T4 {
            get {
                return this.t4Field;
            }
            set {
                this.t4Field = value;
            }
        }
        
        public string T5 {
            get {
                return this.t5Field;
            }
            set {
                this.t5Field = value;
            }
        }
        
        public string T6 {
            get {
                return this.t6Field;
            }
            set {
                this.t6Field = value;
            }
        }
        
        public string T7 {
            get {
                return this.t7Field;
            }
            set {
                this.t7Field = value;
            }
        }
        
        public string T8 {
            get {
                return this.t8Field;
            }
            set {
                this.t8Field = value;
            }
        }
        
        public short Mojodi {
            get {
                return this.mojodiField;
            }
            set {
                this.mojodiField = value;
            }
        }
        
        public float BazaryabPercent {
            get {
                return this.bazaryabPercentField;
            }
            set {
                this.bazaryabPercentField = value;
            }
        }
        
        public float DiscountPercent {
            get {
                return this.discountPercentField;
            }
            set {
                this.discountPercentField = value;
            }
        }
        
        public string VahedName {
            get {
                return this.vahedNameField;
            }
            set {
                this.vahedNameField = value;
            }
        }
        
        public string GroupName {
            get {
                return this.groupNameField;
            }
            set {
                this.groupNameField = value;
            }
        }
        
        public float Amount {
            get {
                return this.amountField;
            }
            set {
                this.amountField = value;
            }
        }
        
        public bool IsMaliat {
            get {
                return this.isMaliatField;
            }
            set {
                this.isMaliatField = value;
            }
        }
        
        public System.Guid GUID {
            get {
                return this.gUIDField;
            }
            set {
                this.gUIDField = value;
            }
        }
        
        public string FullContent {
            get {
                return this.fullContentField;
            }
            set {
                this.fullContentField = value;
            }
        }
        
        public string QuickText {
            get {
                return this.quickTextField;
            }
            set {
                this.quickTextField = value;
            }
        }
        
        public bool ScaleSt {
            get {
                return this.scaleStField;
            }
            set {
                this.scaleStField = value;
            }
        }
        
        public float BPercent2 {
            get {
                return this.bPercent2Field;
            }
            set {
                this.bPercent2Field = value;
            }
        }
        
        public float BPercent3 {
            get {
                return this.bPercent3Field;
            }
            set {
                this.bPercent3Field = value;
            }
        }
        
        public float BPercent4 {
            get {
                return this.bPercent4Field;
            }
            set {
                this.bPercent4Field = value;
            }
        }
        
        public long Code {
            get {
                return this.codeField;
            }
            set {
                this.codeField = value;
            }
        }
        
        public short V2ID {
            get {
                return this.v2IDField;
            }
            set {
                this.v2IDField = value;
            }
        }
        
        public short V3ID {
            get {
                return this.v3IDField;
            }
            set {
                this.v3IDField = value;
            }
        }
        
        public short V4ID {
            get {
                return this.v4IDField;
            }
            set {
                this.v4IDField = value;
            }
        }
        
        public float V2QT {
            get {
                return this.v2QTField;
            }
            set {
                this.v2QTField = value;
            }
        }
        
        public float V3QT {
            get {
                return this.v3QTField;
            }
            set {
                this.v3QTField = value;
            }
        }
        
        public float V4QT {
            get {
                return this.v4QTField;
            }
            set {
                this.v4QTField = value;
            }
        }
        
        public string V2Name {
            get {
                return this.v2NameField;
            }
            set {
                this.v2NameField = value;
            }
        }
        
        public string V3Name {
            get {
                return this.v3NameField;
            }
            set {
                this.v3NameField = value;
            }
        }
        
        public string V4Name {
            get {
                return this.v4NameField;
            }
            set {
                this.v4NameField = value;
            }
        }
        
        public string Keywords {
            get {
                return this.keywordsField;
            }
            set {
                this.keywordsField = value;
            }
        }
        
        public string MetaDesc {
            get {
                return this.metaDescField;
            }
            set {
                this.metaDescField = value;
            }
        }
        
        public string OtherPics {
            get {
                return this.otherPicsField;
            }
            set {
                this.otherPicsField = value;
            }
        }
        
        public float Score {
            get {
                return this.scoreField;
            }
            set {
                this.scoreField = value;
            }
        }
        
        public float Sell1QT {
            get {
                return this.sell1QTField;
            }
            set {
                this.sell1QTField = value;
            }
        }
        
        public float Sell2QT {
            get {
                return this.sell2QTField;
            }
            set {
                this.sell2QTField = value;
            }
        }
        
        public float Sell3QT {
            get {
                return this.sell3QTField;
            }
            set {
                this.sell3QTField = value;
            }
        }
        
        public float Sell4QT {
            get {
                return this.sell4QTField;
            }
            set {
                this.sell4QTField = value;
            }
        }
        
        public float Sell5QT {
            get {
                return this.sell5QTField;
            }
            set {
                this.sell5QTField = value;
            }
        }
        
        public float Sell6QT {
            get {
                return this.sell6QTField;
            }
            set {
                this.sell6QTField = value;
            }
        }
        
        public float Sell7QT {
            get {
                return this.sell7QTField;
            }
            set {
                this.sell7QTField = value;
            }
        }
        
        public float Sell8QT {
            get {
                return this.sell8QTField;
            }
            set {
                this.sell8QTField = value;
            }
        }
    }
}
