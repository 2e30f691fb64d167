/*
 * Carries a signed change to one currency type as an outgoing message, with an optional
 * passthrough string inherited from AbstractGluonMessage, and renders its fields as indented text
 * for logging.
 */
using System;

namespace zenmetor.Telbeto
{
    public class ApplyCurrencyDeltaRequest : AbstractGluonMessage
    {
		/// <summary>
		/// The short form sets passthrough to null; the second constructor is the same except that
		/// it stores the caller's passthrough.
		/// </summary>
		public ApplyCurrencyDeltaRequest(int currencyType, int delta) {
			this.currencyType = currencyType;
			this.delta = delta;
    		passthrough = null;
   		}

   		public ApplyCurrencyDeltaRequest(int currencyType, int delta, String passthrough) {
    		this.currencyType = currencyType;
    		this.delta = delta;
    		this.passthrough = passthrough;
   		}

		public int currencyType { get; set; }
		public int delta { get; set; }

		/// <summary>
		/// A null passthrough concatenates as an empty string, so the last line ends right after
		/// the label.
		/// </summary>
		public override String ToString() {
			String outputStr = "ApplyCurrencyDeltaRequest: \n" +
			                      "  currencyType: " + currencyType + "\n" +
			                      "  delta: " + delta + "\n" +
							      "  passthrough: " + passthrough;

			return outputStr;
		}
    }
}
