using System.Text;

namespace zenmetor.Telbeto
{
	/// <summary>This is a message type identifier used by telbeto edge</summary>
	public class EdgeMessageType
	{
		private int value;
		private ASCIIEncoding encoding = new ASCIIEncoding();
		
		/// <summary>Constructs a message type based off a string</summary>
		/// <param name="value">the string value to convert to a type; must be 4 characters or less</param>
		public EdgeMessageType(string value)
		{
			byte[] bytes = encoding.GetBytes(value);
			
			if (bytes.Length > 0 && bytes.Length < 5) 
			{
				this.value = byteArrayToInt(bytes);
			} 
			else 
			{
				throw new TelbetoException("The string value must be between 1 and 4 ASCII characters but was: " + bytes.Length);
			}
		}
		
		/// <summary>Constructs a message type based off a int; this is the value sent over the wire</summary>
		/// <param name="value"> the int value created from the string  </param>
		public EdgeMessageType(int value)
		{
			this.value = value;
		}
		
		/// <summary>Returns the int representation of the string value</summary>
		public int GetIntValue()
		{
			return value;
		}
		
		/// <summary>Returns the string representation of the int value</summary>
		public string GetStringValue()
		{
			return encoding.GetString(intToByteArray(value));
		}

        public override int GetHashCode()
        {
            return GetIntValue();
        }
				
		
		public override bool Equals(object obj)
		{
            return obj is EdgeMessageType && ((EdgeMessageType)obj).GetIntValue() == GetIntValue();
		}
		
		
		public override string ToString()
		{
			return GetStringValue();
		}

		private static int byteArrayToInt(byte[] b)
		{
			if (b.Length > 4)
			{
				throw new TelbetoException("The byte array must have at most 4 bytes.");
			}
	        
			int value = 0;
			for (int i = 0; i < b.Length; i++)
			{
				value = (value << 8) | (b[i] & 0xFF);
			}
	        
			return value;
		}
		
		private static byte[] intToByteArray (int a)
		{
			byte[] ret = new byte[4];
			int len = 0;
			for (int i = 3; i > -1; i--)
			{
				byte tmp = (byte) ((a >> ((4 -  (i + 1)) * 8)) & 0xFF);
				if (tmp > 0)
				{
					ret[i] = tmp;
					len++;
				} else {
					break;
				}
			}
			
	    	if (len != ret.Length)
			{
				byte[] t = new byte[len];
				int diff = ret.Length - len;
				for (int i = 3; i > -1; i--)
				{
					if (ret[i] != 0)
					{
						t[i - diff] = ret[i];
					} else {
						break;
					}
				}
				ret = t;
			}
	    	return ret;
		}
	}
}
