// Stands in for the Naver in-app purchase plug-in's constants (NIAPConstant): the names of the
// calls the game hands to the plug-in and of the fields in its JSON messages. src/NIAP*.cs writes
// and reads its messages with them.
public static class NIAPConstant
{
    /// <summary>The calls the plug-in takes.</summary>
    public static class InvokeMethod
    {
        public const string INIT = "init";
        public const string PRODUCT_INFOS = "productInfos";
        public const string PAYMENT = "payment";
        public const string SINGLE_PURCHASE = "singlePurchase";
        public const string CONSUME = "consume";
    }

    /// <summary>The fields of the plug-in's JSON messages.</summary>
    public static class Param
    {
        public const string INVOKE_METHOD = "invokeMethod";
        public const string PUBLIC_KEY = "publicKey";
        public const string PRODUCT_ID = "productId";
        public const string PRODUCT_ARRAY = "productIds";
        public const string REQUEST_CODE = "requestCode";
        public const string DEVELOPER_PAYLOAD = "developerPayload";
        public const string PURCHASE_DATA = "purchaseData";
        public const string RESULT = "result";
        public const string EXTRA = "extra";
        public const string CODE = "code";
        public const string MESSAGE = "message";
    }
}
