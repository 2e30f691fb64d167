/*
 * Asks for one mail message by its id, with an optional passthrough string held in the base class.
 */
namespace zenmetor.Telbeto
{
    public class GetMailMessageByIdRequest : AbstractGluonMessage
    {

        /// <summary>
        /// Sets passthrough to null so only the id travels with the request.
        /// </summary>
        public GetMailMessageByIdRequest( string id )
        {
            this.id = id;
            this.passthrough = null;
        }

        public GetMailMessageByIdRequest( string id, string passthrough )
        {
            this.id = id;
            this.passthrough = passthrough;
        }

        public string id { get; set; }

        override public string ToString()
        {
            string returnString = "GetMailMessageByIdRequest: " +
                    "\n  id: " + id +
                    "\n  passthrough: " + passthrough;
            return returnString;
        }
    }
}
