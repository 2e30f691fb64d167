/*
 * Asks for a single mail message to be marked read by its id, with an optional passthrough string.
 */
namespace zenmetor.Telbeto
{
    public class MarkMailAsReadRequest : AbstractGluonMessage
    {
        /// <summary>
        /// Sets passthrough to null so only the id is carried.
        /// </summary>
        public MarkMailAsReadRequest( string id )
        {
            this.id = id;
            this.passthrough = null;
        }

        public MarkMailAsReadRequest( string id, string passthrough )
        {
            this.id = id;
            this.passthrough = passthrough;
        }

        public string id { get; set; }

        override public string ToString()
        {
            string returnString = "MarkMailAsReadRequest: " +
                    "\n  id: " + id +
                    "\n  passthrough: " + passthrough;
            return returnString;
        }
    }
}
