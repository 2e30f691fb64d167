namespace zenmetor.Telbeto 
{  
    /**
    @class ValidateInAppPurchaseRequest
    @brief The client should send Blackstone the receipt after receiving a valid reciept back from iTunes or Google Play. 
      Blackstone will check the receipt for validity and add the value of the item purchased to the user's balance.
    @param receipt The platform-specific marketplace receipt for the purchase order
    @param passthrough Developer-specified object that is passed back unchanged in the response from Blackstone.
    */
    public class ValidateInAppPurchaseRequest : AbstractGluonMessage
    {
        public ValidateInAppPurchaseRequest(string receipt)
        {
            this.receipt = receipt;
            this.passthrough = null;
        }

        public ValidateInAppPurchaseRequest(string receipt, string passthrough)
        {
            this.receipt = receipt;
            this.passthrough = passthrough;
        }

        /// The platform-specific marketplace receipt for the purchase order
        public string receipt { get; set; }

        public override string ToString()
        {
            string s = "ValidateInAppPurchaseRequest: \n" +
            "  receipt: " + receipt + "\n" +
            "  passthrough: " + passthrough;
            return s;
        }
    }

    /** 
    @class  ValidateInAppPurchaseResponse
    @brief Response of the ValidateInAppPurchase Request
    */
    public class ValidateInAppPurchaseResponse : AbstractGluonResponseMessage
    {
        public ValidateInAppPurchaseResponse() 
        { 
        }

        /// True if the receipt validates, false if the validation fails
        public bool valid { get; set; }
        public string productId { get; set; }
        
        /// <summary>
        /// Players' names and attributes/currencies
        /// </summary>
        public PlayerInfo playerInfo { get; set; }
        
        public override string ToString()
        {
            string s = "ValidateInAppPurchaseResponse: \n" +
            "  valid: " + valid + "\n" +
            "  playerInfo: \n" + playerInfo + "\n" +
            "  productId: " + productId + "\n" +
            "  " + StatusToString();
            return s;
        }
    }
}
