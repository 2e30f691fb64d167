using System.Collections.Generic;

namespace zenmetor.Telbeto 
{  
    /**
    @class SetCurrenciesRequest
    @param currencies List of key/(numeric)value pairs of currencies to set
    @param passthrough Developer-specified object that is passed back unchanged in the response from Blackstone.
    */
    public class SetCurrenciesRequest : AbstractGluonMessage
    {
        public SetCurrenciesRequest(List<Currency> currencies)
        {
            this.currencies = currencies;
            this.passthrough = null;
        }

        public SetCurrenciesRequest(List<Currency> currencies, string passthrough)
        {
            this.currencies = currencies;
            this.passthrough = passthrough;
        }

        /// List of key/(numeric)value pairs of currencies to set
        public List<Currency> currencies  { get; set; }
        
        public override string ToString()
        {     
            string s_currencies = "\n";
            if (currencies != null)
            {
                foreach (var p in currencies)
                {
                    s_currencies = s_currencies + p + "\n";
                }
            } 
            string s = "SetCurrenciesRequest: \n" +
                "  currencies: " + s_currencies +
                "  passthrough: " + passthrough;
            return s;
        }
    }

    /**
    @class SetCurrenciesResponse
    @brief Response of the SetCurrencies Request
    */
    public class SetCurrenciesResponse : AbstractGluonResponseMessage
    {
        public SetCurrenciesResponse() 
        { 
        }
        
        /// <summary>
        /// Players' names and attributes/currencies
        /// </summary>
        public PlayerInfo playerInfo { get; set; }
        
        public override string ToString()
        {
            string s = "SetCurrenciesResponse: \n" +
                "  playerInfo: \n" + playerInfo + "\n" +
                "  " + StatusToString();
            return s;
        }
    }
}
