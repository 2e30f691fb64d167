/*
 * Asks for one mail message to be deleted by its id, with an optional passthrough string kept in
 * the base class.
 */
namespace zenmetor.Telbeto
{
    public class DeleteMailRequest : AbstractGluonMessage
    {
        /// <summary>
        /// Sets passthrough to null so the field never keeps a value from the base class.
        /// </summary>
        public DeleteMailRequest( string id )
        {
            this.id = id;
            this.passthrough = null;
        }

        public DeleteMailRequest( string id, string passthrough )
        {
            this.id = id;
            this.passthrough = passthrough;
        }

        public string id { get; set; }

        override public string ToString()
        {
            string returnString = "DeleteMailRequest: " +
                    "\n  id: " + id +
                    "\n  passthrough: " + passthrough;
            return returnString;
        }
    }
}
